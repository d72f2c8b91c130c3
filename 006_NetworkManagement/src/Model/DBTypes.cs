/*
 * Database back ends the model can choose: SQL Server Compact or SQL Server.
 */
namespace NetworkManagement.Model
{
    public enum DBTypes { SQLCOMPACT, SQLSERVER }
}
