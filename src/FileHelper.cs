/*
 * Reads a whole file into memory as bytes; a missing file makes File.ReadAllBytes throw.
 */
using System.IO;

namespace AlbeTro
{
    /// <summary>
    /// 文件辅助方法。
    /// </summary>
    public static class FileHelper
    {
        public static byte[] FileToByte(string fileName)
        {
            return File.ReadAllBytes(fileName);
        }
    }
}
