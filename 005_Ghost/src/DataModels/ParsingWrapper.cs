/*
 * Mirrors a tree of JobParsing objects as a tree of bindable wrappers. The constructor wraps the
 * given parsing and recurses into its Children, so building the root wrapper builds the whole
 * tree, with each node linked to its parent. Each wrapper follows its parsing's jpName changes,
 * and AddChild extends the model and the wrapper tree together. IsSelected and IsExpanded hold
 * view state that exists only on the wrapper.
 */
using NetworkManagement;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace Ghost.DataModels
{
	public class ParsingWrapper : INotifyPropertyChanged
	{
		#region [INotifyPropertyChanged Implementation]
		public event PropertyChangedEventHandler PropertyChanged;
		private void propertyChanged(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}
		#endregion

		private ParsingWrapper parent;
		public ParsingWrapper Parent
		{
			get { return parent; }
			set { parent = value; propertyChanged("Parent"); }
		}

		private string name;
		public string Name
		{
			get { return name; }
			set { name = value; propertyChanged("Name"); }
		}

		private JobParsing parsing;
        public JobParsing Parsing
		{
			get { return parsing; }
			set { parsing = value; propertyChanged("Parsing"); }
		}

		private ObservableCollection<ParsingWrapper> children;
		public ObservableCollection<ParsingWrapper> Children
		{
			get { return children; }
			set { children = value; propertyChanged("Children"); }
		}

		public ParsingWrapper(JobParsing parsing, ParsingWrapper parent = null)
		{
			// Store Parent and Parsing object
			this.parent = parent;
			this.parsing = parsing;

			// Straight Property Mappings
			this.Name = parsing.jpName;

			// Setup Events
			parsing.PropertyChanged += new PropertyChangedEventHandler(parsing_PropertyChanged);

			// Link Properties
			Children = new ObservableCollection<ParsingWrapper>();

			// Add Children
			foreach (var x in parsing.Children)
			{
				Children.Add(new ParsingWrapper(x, this));
			}
		}

		/// <summary>
		/// Only jpName changes are copied, so Name is the one value kept in step with the parsing.
		/// </summary>
		private void parsing_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "jpName") { Name = parsing.jpName; }
		}

		/// <summary>
		/// Adds to the model's Children first, then wraps the same object, so both lists keep the
		/// same order. A child added to parsing.Children directly gets no wrapper, because the
		/// wrapper does not watch that collection.
		/// </summary>
		public void AddChild(JobParsing jp)
		{
			parsing.Children.Add(jp);
			Children.Add(new ParsingWrapper(jp, this));
		}

		/// <summary>
		/// Get's a list of all the JobParsing entities that fall under this entity in the tree.
		/// </summary>
		/// <returns></returns>
		public List<JobParsing> GetDecendents()
		{
			// The result excludes this node itself. Each child's own descendants come first, then
			// all direct children. Example: a root with children A and B, where A has child A1,
			// returns A1, A, B.
			List<JobParsing> decendents = new List<JobParsing>();

			// get the decendents of the decendents
			foreach (ParsingWrapper c in Children)
			{
				decendents.AddRange(c.GetDecendents());
			}

			// Add Direct Decendents second
			foreach (ParsingWrapper c in Children)
			{
				decendents.Add(c.parsing);
			}

			// Return the result
			return decendents;
		}

		private bool isSelected;
		public bool IsSelected
		{
			get { return isSelected; }
			set { isSelected = value; propertyChanged("IsSelected"); }
		}

		private bool isExpanded;
		public bool IsExpanded
		{
			get { return isExpanded; }
			set { isExpanded = value; propertyChanged("IsExpanded"); }
		}
	}
}
