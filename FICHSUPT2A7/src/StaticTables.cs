using System.Collections;
using System.Xml.Serialization;
using System.Windows.Forms;

internal class StaticTables {
	/// <summary>
	/// All ten start null; each must be assigned before first use.
	/// </summary>
	internal static Hashtable Buckets,Slots,Records,Items,Mappings,Indexes,Groups,Sets,Pools,Tables;
}
