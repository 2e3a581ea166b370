namespace QUATEVIADesign
{
	/// <summary>
	/// Export des écrans de l'application (l'écran principal en crée l'instance)
	/// </summary>
	public class Export
	{
	}
}
