using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace CommonLib.Help
{
    /// <summary>
    /// One node of the help index, read from the help index file with XmlSerializer, e.g.
    /// &lt;HelpTree&gt;&lt;HelpTree Name="Devices Tab" Filename="main.xps" PageNumber="4"&gt;
    /// &lt;HelpTree Name="Adding New Devices" Filename="main.xps" PageNumber="5"/&gt;&lt;/HelpTree&gt;&lt;/HelpTree&gt;.
    /// The root holds the top level and is not shown. Filename is an XPS file beside the index
    /// and PageNumber the page to open in it; a node without a Filename is a heading only.
    /// IsSelected and IsExpanded are the tree view's state and are not stored.
    /// </summary>
    public class HelpTree : INotifyPropertyChanged
    {
        private string name;
        [XmlAttribute]
        public string Name
        {
            get { return name; }
            set { name = value; propertyChanged("Name"); }
        }

        private string filename;
        [XmlAttribute]
        public string Filename
        {
            get { return filename; }
            set { filename = value; propertyChanged("Filename"); }
        }

        private int pageNumber;
        [XmlAttribute]
        public int PageNumber
        {
            get { return pageNumber; }
            set { pageNumber = value; propertyChanged("PageNumber"); }
        }

        private bool isSelected;
        [XmlIgnore]
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; propertyChanged("IsSelected"); }
        }

        private bool isExpanded;
        [XmlIgnore]
        public bool IsExpanded
        {
            get { return isExpanded; }
            set { isExpanded = value; propertyChanged("IsExpanded"); }
        }

        private ObservableCollection<HelpTree> children = new ObservableCollection<HelpTree>();
        [XmlElement("HelpTree")]
        public ObservableCollection<HelpTree> Children
        {
            get { return children; }
            set { children = value; propertyChanged("Children"); }
        }

        /// <summary>
        /// The first selected node, this one included, searching depth first; null when none is.
        /// </summary>
        public HelpTree GetSelected()
        {
            return Find(h => h.IsSelected);
        }

        /// <summary>
        /// The first node whose Name is exactly name, searching depth first; null when none is.
        /// </summary>
        public HelpTree GetByName(string name)
        {
            return Find(h => h.Name == name);
        }

        /// <summary>
        /// Expands every ancestor of the first node named name, so that the node can be shown and
        /// selected. The node itself is left as it is; nothing changes when no node has the name.
        /// </summary>
        public void ExpandPath(string name)
        {
            expandTo(h => h.Name == name);
        }

        /// <summary>
        /// The first node whose Name contains text, ignoring case, with its ancestors expanded; null
        /// for empty text or no match.
        /// </summary>
        public HelpTree Search(string text)
        {
            if (String.IsNullOrEmpty(text))
                return null;
            Func<HelpTree, bool> match = h => h.Name != null && h.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
            HelpTree found = Find(match);
            if (found != null)
                expandTo(match);
            return found;
        }

        private HelpTree Find(Func<HelpTree, bool> match)
        {
            if (match(this))
                return this;
            return children.Select(c => c.Find(match)).FirstOrDefault(h => h != null);
        }

        private bool expandTo(Func<HelpTree, bool> match)
        {
            foreach (HelpTree child in children)
            {
                if (match(child) || child.expandTo(match))
                {
                    IsExpanded = true;
                    return true;
                }
            }
            return false;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        void propertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
