// Stand-in for ATIH's e-POP program, which sends the export archives (it can't be had here).
// FICHSUP writes the archives to send in epop.ini ([export] nomfic=<zip;zip>) beside e-POP.exe,
// then starts it; this stand-in records each file it was handed, and whether it exists, in
// e-POP.log beside it.
using System;
using System.IO;

static class Programme
{
	static int Main()
	{
		// FICHSUP starts "<dossier>\e-POP.exe": the folder is that of the program file
		string sDossier = Path.GetDirectoryName(typeof(Programme).Assembly.Location.Replace('\\', '/'));
		string sFichiers = null;
		bool bExport = false;
		foreach (string sLigne in File.ReadAllLines(Path.Combine(sDossier, "epop.ini")))
		{
			string s = sLigne.Trim();
			if (s.StartsWith("["))
				bExport = string.Equals(s, "[export]", StringComparison.OrdinalIgnoreCase);
			else if (bExport && s.StartsWith("nomfic=", StringComparison.OrdinalIgnoreCase))
				sFichiers = s.Substring("nomfic=".Length);
		}
		using (StreamWriter sw = File.AppendText(Path.Combine(sDossier, "e-POP.log")))
		{
			foreach (string sFichier in (sFichiers ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
				sw.WriteLine(DateTime.Now.ToString("s") + " " + sFichier + (File.Exists(sFichier.Replace('\\', '/')) ? "" : " (absent)"));
		}
		return 0;
	}
}
