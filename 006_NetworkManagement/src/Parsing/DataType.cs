/*
 * Value kinds a parsed field can hold: GUID, text, number, date-time or boolean.
 */
namespace NetworkManagement.Parsing
{
    public enum DataType { GUID, STRING, NUMERIC, DATETIME, BOOL }
}
