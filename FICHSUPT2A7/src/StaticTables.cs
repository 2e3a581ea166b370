using System.Collections;

internal class StaticTables {
	/// <summary>
	/// Codes de mois ("01" à "12", "0") de CFonctions.CalculMoisPrec ; nul jusqu'à son premier appel.
	/// </summary>
	internal static Hashtable CodesMois;
}
