using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NetworkManagement.Parsing;

namespace Ghost.DataModels
{
	/// <summary>
	/// A database table in the developer tree, with one child node per column. A column node holds
	/// its ColumnDef and shows its type and keys as the tool tip.
	/// </summary>
	public class DatabaseTreeViewNode : ITreeViewNode
	{
		public DatabaseTreeViewNode(string table, List<ColumnDef> columns)
		{
			Name = table;
			NodeObject = columns;
			ToolTip = string.Format("{0} columns", columns.Count);
			Children = new ObservableCollection<ITreeViewNode>(columns.Select(x => new DatabaseTreeViewNode(x)));
		}

		private DatabaseTreeViewNode(ColumnDef column)
		{
			Name = column.Name;
			NodeObject = column;
			// For example "nvarchar(100), not null" or "uniqueidentifier, primary key, not null".
			ToolTip = string.Format("{0}{1}{2}{3}, {4}", column.DbDataType, column.MaxLength > 0 ? "(" + column.MaxLength + ")" : "",
				column.IsPrimaryKey ? ", primary key" : "", column.IsForeignKey ? string.Format(", references {0}.{1}", column.FKTable, column.FKColumn) : "",
				column.AllowsNull ? "null" : "not null");
			Children = new ObservableCollection<ITreeViewNode>();
		}

		public bool IsSelected { get; set; }
		public bool IsExpanded { get; set; }
		public string Name { get; set; }
		public string ImageName { get; set; }
		public object NodeObject { get; private set; }
		public ObservableCollection<ITreeViewNode> Children { get; set; }
		public string ToolTip { get; set; }
	}
}
