using System.Windows.Forms;

namespace QUATEVIA.API.PP.UTILS.DESIGN
{
	/// <summary>
	/// Bouton des écrans FICHSUP
	/// </summary>
	public class QUATEVIAButton : Button
	{
	}
}
