using System.Windows.Forms;

namespace QUATEVIA.API.PP.UTILS.DESIGN
{
	/// <summary>
	/// Grille de données des écrans FICHSUP
	/// </summary>
	public class QUATEVIADataGrid : DataGrid
	{
	}
}
