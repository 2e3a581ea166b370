using System.Windows.Forms;

namespace QUATEVIA.API.PP.UTILS.DESIGN
{
	/// <summary>
	/// Zone de texte des écrans FICHSUP
	/// </summary>
	public class QUATEVIATextbox : TextBox
	{
	}
}
