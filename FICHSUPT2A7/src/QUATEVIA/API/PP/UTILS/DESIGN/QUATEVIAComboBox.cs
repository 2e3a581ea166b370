using System.Windows.Forms;

namespace QUATEVIA.API.PP.UTILS.DESIGN
{
	/// <summary>
	/// Liste déroulante des écrans FICHSUP
	/// </summary>
	public class QUATEVIAComboBox : ComboBox
	{
	}
}
