// Stand-in for the missing Webman library: LocalStream, the write side that GameData.SaveUserData calls.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Webman
{
    /// <summary>
    /// Collects values between BeginWrite and EndWrite and writes them in order, one a line, to
    /// LocalStream.dat in Application.persistentDataPath. The code given to BeginWrite is not stored.
    /// </summary>
    public class LocalStream
    {
        public const string FileName = "LocalStream.dat";
        List<string> m_lines;

        public void BeginWrite(string code) { m_lines = new List<string>(); }
        public void WriteShort(short v) { m_lines.Add("short " + v); }
        public void WriteInt(int v) { m_lines.Add("int " + v); }
        public void WriteString(string v) { m_lines.Add("string " + v); }

        public void EndWrite()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(Path.Combine(Application.persistentDataPath, FileName), m_lines);
            m_lines = null;
        }
    }
}
