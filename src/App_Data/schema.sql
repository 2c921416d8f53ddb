-- KitchenMonitor database schema (T-SQL): the tables that RistoPiazza.designer.cs and
-- KitchenMonitor_Controller.cs map. Orders are written here by the restaurant's till.
CREATE TABLE [dbo].[PIZ_KM_StatiRiga] (
    [IdStatoRiga] int NOT NULL PRIMARY KEY,
    [Descrizione] nvarchar(50) NOT NULL
);

CREATE TABLE [dbo].[tabUtenti] (
    [IDUtente] int NOT NULL PRIMARY KEY,
    [Nome] nvarchar(100) NULL,
    [Pwd] nvarchar(100) NULL,
    [Gruppo] int NULL,
    [NomeGruppo] nvarchar(100) NULL,
    [NomeCompleto] nvarchar(400) NULL,
    [Fax] nvarchar(100) NULL,
    [eMail] nvarchar(100) NULL,
    [UtenteUltimoAccesso] nvarchar(255) NULL,
    [DataAgg] datetime NULL,
    [isWeb] bit NULL
);

CREATE TABLE [dbo].[PIZ_KM_Righe] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [idTestata] int NOT NULL,
    [idCameriere] int NOT NULL,
    [IndiceTurno] int NOT NULL,
    [IndiceRiga] int NOT NULL,
    [idPietanza] int NOT NULL,
    [DescrizioneRiga] nvarchar(max) NOT NULL,
    [Quantita] float NOT NULL,
    [DataOraInserimento] datetime NOT NULL,
    [DataOraCompletamento] datetime NULL,
    [RigaCompletata] bit NOT NULL,
    [isModificabile] bit NOT NULL
);

CREATE TABLE [dbo].[PIZ_KM_Testate] (
    [ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [idComanda] int NOT NULL,
    [idSala] int NOT NULL,
    [idTavolo] int NOT NULL,
    [idCameriere] int NOT NULL,
    [idMonitor] int NOT NULL,
    [idStatoRiga] int NOT NULL,
    [Sala] nvarchar(255) NOT NULL,
    [Tavolo] nvarchar(255) NOT NULL,
    [Posizione] int NULL,
    [DataOraCreazione] datetime NOT NULL,
    [DataOraAggiornamento] datetime NULL
);

CREATE TABLE [dbo].[PIZ_KM_Monitor] (
    [ID] int NOT NULL PRIMARY KEY,
    [Descrizione] nvarchar(255) NOT NULL,
    [MaxSize] int NOT NULL
);
