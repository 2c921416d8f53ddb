-- Example data for trying KitchenMonitor: ./start.sh examples/orders.sql
-- Two kitchen monitors, a waiter and three orders as the till would write them.
INSERT INTO dbo.PIZ_KM_StatiRiga (IdStatoRiga, Descrizione) VALUES (1, 'Inserita');
INSERT INTO dbo.PIZ_KM_StatiRiga (IdStatoRiga, Descrizione) VALUES (2, 'In lavorazione');
INSERT INTO dbo.PIZ_KM_StatiRiga (IdStatoRiga, Descrizione) VALUES (3, 'Parcheggiata');
INSERT INTO dbo.PIZ_KM_StatiRiga (IdStatoRiga, Descrizione) VALUES (4, 'Completata');
INSERT INTO dbo.PIZ_KM_Monitor (ID, Descrizione, MaxSize) VALUES (1, 'Cucina', 4);
INSERT INTO dbo.PIZ_KM_Monitor (ID, Descrizione, MaxSize) VALUES (2, 'Pizzeria', 6);
INSERT INTO dbo.tabUtenti (IDUtente, Nome) VALUES (1, 'Mario');

INSERT INTO dbo.PIZ_KM_Testate (idComanda, idSala, idTavolo, idCameriere, idMonitor, idStatoRiga, Sala, Tavolo, DataOraCreazione)
VALUES (101, 1, 4, 1, 1, 1, 'Sala', 'Tavolo 4', '2026-01-01 19:30:00');
INSERT INTO dbo.PIZ_KM_Righe (idTestata, idCameriere, IndiceTurno, IndiceRiga, idPietanza, DescrizioneRiga, Quantita, DataOraInserimento, RigaCompletata, isModificabile)
VALUES ((SELECT MAX(ID) FROM dbo.PIZ_KM_Testate), 1, 0, 1, 10, 'Bruschetta', 2, '2026-01-01 19:30:00', 0, 1);
INSERT INTO dbo.PIZ_KM_Righe (idTestata, idCameriere, IndiceTurno, IndiceRiga, idPietanza, DescrizioneRiga, Quantita, DataOraInserimento, RigaCompletata, isModificabile)
VALUES ((SELECT MAX(ID) FROM dbo.PIZ_KM_Testate), 1, 1, 2, 20, 'Lasagne', 2, '2026-01-01 19:30:00', 0, 1);
INSERT INTO dbo.PIZ_KM_Righe (idTestata, idCameriere, IndiceTurno, IndiceRiga, idPietanza, DescrizioneRiga, Quantita, DataOraInserimento, RigaCompletata, isModificabile)
VALUES ((SELECT MAX(ID) FROM dbo.PIZ_KM_Testate), 1, 2, 3, 30, 'Pizza margherita', 1, '2026-01-01 19:30:00', 0, 0);

INSERT INTO dbo.PIZ_KM_Testate (idComanda, idSala, idTavolo, idCameriere, idMonitor, idStatoRiga, Sala, Tavolo, DataOraCreazione)
VALUES (101, 1, 4, 1, 2, 1, 'Sala', 'Tavolo 4', '2026-01-01 19:30:00');
INSERT INTO dbo.PIZ_KM_Righe (idTestata, idCameriere, IndiceTurno, IndiceRiga, idPietanza, DescrizioneRiga, Quantita, DataOraInserimento, RigaCompletata, isModificabile)
VALUES ((SELECT MAX(ID) FROM dbo.PIZ_KM_Testate), 1, 2, 3, 30, 'Pizza margherita', 1, '2026-01-01 19:30:00', 0, 1);

INSERT INTO dbo.PIZ_KM_Testate (idComanda, idSala, idTavolo, idCameriere, idMonitor, idStatoRiga, Sala, Tavolo, DataOraCreazione)
VALUES (102, 2, 7, 1, 1, 1, 'Veranda', 'Tavolo 7', '2026-01-01 19:45:00');
INSERT INTO dbo.PIZ_KM_Righe (idTestata, idCameriere, IndiceTurno, IndiceRiga, idPietanza, DescrizioneRiga, Quantita, DataOraInserimento, RigaCompletata, isModificabile)
VALUES ((SELECT MAX(ID) FROM dbo.PIZ_KM_Testate), 1, 1, 1, 20, 'Lasagne', 1, '2026-01-01 19:45:00', 0, 1);
