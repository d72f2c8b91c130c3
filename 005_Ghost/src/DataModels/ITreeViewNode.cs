using System.Collections.ObjectModel;

namespace Ghost.DataModels
{
	/// <summary>
	/// This interface is inherited by all objects that can be assigned to a node in a tree view.
	/// This allows the objects to be treated as a simple node in a tree structure.
	/// </summary>
	public interface ITreeViewNode
	{
		bool IsSelected { get; set; }
		bool IsExpanded { get; set; }
		string Name { get; set; }
		string ImageName { get; set; }
		object NodeObject { get; }
		/// <summary>
		/// ObservableCollection lets a bound tree view pick up added or removed child nodes without
		/// rebuilding.
		/// </summary>
		ObservableCollection<ITreeViewNode> Children { get; set; }
		string ToolTip { get; set; }

	}
}
