/*
 * Enumerations for how request data is supplied and how results are returned.
 */
namespace DotNet.Utilities
{
    public enum PostDataType
    {
        String, Byte, FilePath
    }

    public enum ResultType
    {
        String, Byte
    } 
}
