/*
 * Exposes a DataView over table data, plus the names of columns to hide.
 */
using System.Data;
using System.Collections;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
	public interface ITmDataTableView
	{
		DataView GetView();
		IList HiddenColumnNames { get;}
	}
}
