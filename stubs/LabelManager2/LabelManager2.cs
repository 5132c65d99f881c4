/*
 * Stand-in for the CODESOFT label library (COM LabelManager2), with only the members 013 CSLabelPrintHelper calls.
 * A label file (.lab) is read as text, one form variable per line ("Name" or "Name=default").
 * PrintDocument(n) appends the variables and their values, and "PRINT n", to <label file>.prn; FormFeed adds "FORMFEED".
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LabelManager2
{
    public class ApplicationClass
    {
        public Documents Documents { get; }
        public Document ActiveDocument { get { return Documents.Active; } }

        public ApplicationClass()
        {
            Documents = new Documents();
        }

        public void Quit()
        {
            Documents.Active = null;
        }
    }

    public class Documents
    {
        internal Document Active;

        public Document Open(string fileName, bool readOnly)
        {
            return Active = new Document(fileName);
        }
    }

    public class Document
    {
        private readonly string fileName;
        public Variables Variables { get; } = new Variables();

        internal Document(string fileName)
        {
            this.fileName = fileName;
            foreach (string line in File.ReadAllLines(fileName).Where(l => l.Trim() != ""))
            {
                string[] kv = line.Split(new[] { '=' }, 2);
                Variables.FormVariables.list.Add(new Variable { Name = kv[0].Trim(), Value = kv.Length > 1 ? kv[1] : "" });
            }
        }

        public void PrintDocument(int quantity)
        {
            File.AppendAllLines(fileName + ".prn", Variables.FormVariables.list.Select(v => v.Name + "=" + v.Value).Concat(new[] { "PRINT " + quantity }));
        }

        public void FormFeed()
        {
            File.AppendAllLines(fileName + ".prn", new[] { "FORMFEED" });
        }
    }

    public class Variables
    {
        public FormVariables FormVariables { get; } = new FormVariables();
    }

    public class FormVariables
    {
        internal readonly List<Variable> list = new List<Variable>();

        public Variable Item(string name)
        {
            return list.FirstOrDefault(v => v.Name == name);
        }
    }

    public class Variable
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
