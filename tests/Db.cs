/*
 * Writes test rows into the kitchen monitor tables and reads single values back, over
 * System.Data.SqlClient with the DD_ConnectionString from the configuration. Every helper goes
 * through Scalar, which opens its own connection for one batch and binds its arguments by position
 * as @p0, @p1 and so on. The assembly attribute makes the tests run one at a time, so the ids that
 * Monitor and NewComanda take as MAX + 1 are not taken twice by two tests at once.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace KitchenMonitor.Tests
{
    /// <summary>Puts rows in and reads them back through the SQL Server stand-in, as the till would.</summary>
    static class Db
    {
        static readonly string Connection = ConfigurationManager.ConnectionStrings["DD_ConnectionString"].ConnectionString;

        public static object Scalar(string sql, params object[] values)
        {
            using (var connection = new SqlConnection(Connection))
            using (var command = new SqlCommand(sql, connection))
            {
                // A null argument is bound as DBNull.Value, because SqlClient treats a parameter
                // whose Value is null as not supplied and rejects the command.
                for (var i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        public static int Monitor(string name, int maxSize = 4)
        {
            // On an empty table COALESCE(NULL, 0) + 1 gives 1; if the highest ID is 7, the new
            // monitor gets 8.
            var id = Convert.ToInt32(Scalar("SELECT COALESCE(MAX(ID), 0) + 1 FROM dbo.PIZ_KM_Monitor"));
            Scalar("INSERT INTO dbo.PIZ_KM_Monitor (ID, Descrizione, MaxSize) VALUES (@p0, @p1, @p2)", id, name, maxSize);
            return id;
        }

        public static int NewComanda()
        {
            return Convert.ToInt32(Scalar("SELECT COALESCE(MAX(idComanda), 0) + 1 FROM dbo.PIZ_KM_Testate"));
        }

        public static int Order(int monitor, int comanda, int state, int? position = null, DateTime? acknowledged = null, int waiter = 0)
        {
            return (int)Scalar("INSERT INTO dbo.PIZ_KM_Testate (idComanda, idSala, idTavolo, idCameriere, idMonitor, idStatoRiga, Sala, Tavolo, Posizione, DataOraCreazione, DataOraAggiornamento) " +
                "VALUES (@p0, 1, 1, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8); SELECT CAST(SCOPE_IDENTITY() AS int)",
                comanda, waiter, monitor, state, "Sala " + comanda, "Tavolo " + comanda, position, DateTime.Now.AddHours(-1), acknowledged);
        }

        public static int Line(int order, string dish, int dishId, int index = 1, int course = 0, double quantity = 1,
            DateTime? inserted = null, bool done = false, bool editable = true)
        {
            // By default a line is inserted 50 minutes ago. With done it gets RigaCompletata true
            // and a completion time 30 minutes ago; otherwise the completion time is null.
            return (int)Scalar("INSERT INTO dbo.PIZ_KM_Righe (idTestata, idCameriere, IndiceTurno, IndiceRiga, idPietanza, DescrizioneRiga, Quantita, DataOraInserimento, DataOraCompletamento, RigaCompletata, isModificabile) " +
                "VALUES (@p0, 0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9); SELECT CAST(SCOPE_IDENTITY() AS int)",
                order, course, index, dishId, dish, quantity, inserted ?? DateTime.Now.AddMinutes(-50), done ? DateTime.Now.AddMinutes(-30) : (DateTime?)null, done, editable);
        }

        public static object Line(int line, string column)
        {
            // Gives DBNull.Value for a null column and null when no row has this ID.
            return Scalar("SELECT " + column + " FROM dbo.PIZ_KM_Righe WHERE ID = @p0", line);
        }

        public static object Order(int order, string column)
        {
            return Scalar("SELECT " + column + " FROM dbo.PIZ_KM_Testate WHERE ID = @p0", order);
        }
    }
}
