// Stand-in for the COM type library CLCONTRACTLib (CryptCtrl, the contract data control that checks CI-NET
// contract files and reads their data). Its file formats are not in this repository, so this stand-in reads each
// file as a block of "Name: value" header lines, a blank line, then the data; get_<name>() of the result gives the
// header field <name>, get_header()/get_data()/get_clearfile() the parts. Only the members the product calls.
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace CLCONTRACTLib
{
    [Guid("B334A80E-E2CC-11D5-9B41-00004C97C718")]
    public class CryptCtrl
    {
        string error = "";
        string workFolder;

        // Install folder, this run's work folder and the Etrade folder; 0 when they exist.
        public int Init(string InstallFolder, string WorkFolder, string EtradeFolder)
        {
            workFolder = WorkFolder;
            foreach (string d in new[] { InstallFolder, WorkFolder, EtradeFolder })
                if (!Directory.Exists(d)) return Fail(1, "folder not found: " + d);
            return Ok();
        }

        public int CheckData(string Target) => Check(Target);
        public int CheckDataExpFile(string Target) => Check(Target);
        public int CheckDataInterFile(string Target) => Check(Target);

        public object GetCIDataFromClearFile(string Target) => Load(Target);
        public object GetCIDataFromExpFile(string Target) => Load(Target);
        public object GetCIDataFromInterFile(string Target) => Load(Target);
        public object GetCIDataFromInterFile(byte[] Target) => Parse(Encoding.UTF8.GetString(Target), "(bytes)") ?? throw new COMException(error);

        public string ErrorMes() => error;

        int Ok() { error = ""; return 0; }

        int Fail(int code, string message) { error = message; return code; }

        int Check(string path) => workFolder == null ? Fail(9, "Init not called") : !File.Exists(path) ? Fail(2, "file not found: " + path)
                                  : Parse(File.ReadAllText(path, Encoding.UTF8), path) == null ? 3 : Ok();

        object Load(string path) => Check(path) == 0 ? Parse(File.ReadAllText(path, Encoding.UTF8), path) : throw new COMException(error);

        CIData Parse(string text, string source)
        {
            var fields = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
            var header = new StringBuilder();
            using (var r = new StringReader(text))
            {
                for (string line; (line = r.ReadLine()) != null && line.Length > 0;)
                {
                    int c = line.IndexOf(':');
                    if (c <= 0) { Fail(3, "no header line: " + line); return null; }
                    fields[line.Substring(0, c).Trim().Replace("-", "")] = line.Substring(c + 1).Trim();
                    header.AppendLine(line);
                }
                if (fields.Count == 0) { Fail(3, "no header: " + source); return null; }
                Ok();
                return new CIData(fields, header.ToString(), r.ReadToEnd(), source);
            }
        }

        // The data object the Get… calls return (late-bound by the caller).
        class CIData : DynamicObject
        {
            readonly Dictionary<string, string> fields;
            readonly string header, data, source;

            internal CIData(Dictionary<string, string> fields, string header, string data, string source)
            { this.fields = fields; this.header = header; this.data = data; this.source = source; }

            public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
            {
                string n = binder.Name.StartsWith("get_") ? binder.Name.Substring(4) : binder.Name;
                switch (n)
                {
                    case "Terminate": result = 0; return true;
                    case "info": result = source + " (" + fields.Count + " fields, " + data.Length + " chars)"; return true;
                    case "header": result = header; return true;
                    case "data": case "clearfile": result = data; return true;
                }
                result = fields.TryGetValue(n, out string v) ? v : "";
                return true;
            }
        }
    }
}
