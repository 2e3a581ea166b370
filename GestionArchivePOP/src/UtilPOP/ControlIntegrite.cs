using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UtilPOP
{
	/// <summary>
	/// Empreintes des fichiers : signature d'une liste de fichiers, manifeste d'un fichier
	/// </summary>
	public class ControlIntegrite
	{
		/// <summary>
		/// Empreinte du contenu des fichiers de la liste, dans l'ordre ; un fichier absent est ignoré
		/// </summary>
		public static string CalculVersion(string[] sFichiers)
		{
			StringBuilder sbEmpreintes = new StringBuilder();
			foreach (string sFichier in sFichiers)
			{
				if (File.Exists(sFichier))
					sbEmpreintes.Append(CalculHashFile(sFichier));
			}
			return Hexa(SHA256.Create().ComputeHash(Encoding.ASCII.GetBytes(sbEmpreintes.ToString())));
		}

		/// <summary>
		/// Empreinte du contenu d'un fichier, telle qu'elle est écrite dans un manifeste (.mnf)
		/// </summary>
		public static string CalculHashFile(string sFichier)
		{
			using (FileStream fs = File.OpenRead(sFichier))
				return Hexa(SHA256.Create().ComputeHash(fs));
		}

		/// <summary>
		/// Vrai si le manifeste contient l'empreinte du fichier
		/// </summary>
		public static bool VerifieIntegrite(string sFichier, string sManifeste)
		{
			return File.ReadAllText(sManifeste).Trim() == CalculHashFile(sFichier);
		}

		private static string Hexa(byte[] tOctets)
		{
			return BitConverter.ToString(tOctets).Replace("-", "");
		}
	}
}
