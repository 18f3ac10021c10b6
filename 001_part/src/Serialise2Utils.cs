using System.IO;

public static class Serialise2Utils {
    /// <summary>
    /// FileMode.Create truncates an existing file. The writer closes the file when the method
    /// returns.
    /// </summary>
    public static void WriteSerialisation(this ISerialisable2 dataObj, string fileName) {
        using var binWrite = new BinaryWriter(File.Open(fileName, FileMode.Create));
        dataObj.Serialise(binWrite);
    }

    /// <summary>
    /// FileMode.Open throws if the file does not exist.
    /// </summary>
    public static void ReadSerialisation(this ISerialisable2 dataObj, string fileName) {
        using var binRead = new BinaryReader(File.Open(fileName, FileMode.Open));
        dataObj.Deserialise(binRead);
    }
}
