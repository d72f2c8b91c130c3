/*
 * A help viewer that loads a serialized HelpTree from a file, shows it as a tree, and displays the
 * XPS document page tied to the selected node. Filenames in the tree are resolved against the
 * folder that holds the tree file. Selection can come from the user clicking a node, from OpenPage
 * when other code passes a node name, or from the search box when Enter is pressed; the last two
 * only mark the node as selected. The open XPS package is kept in currentdoc and is closed when
 * another file is shown or the window closes.
 */
using System;
using System.Xaml;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using CommonLib.Help;
using System.Windows.Documents.Serialization;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Markup;

namespace Ghost.Dialogs
{
    /// <summary>
    /// Interaction logic for Help.xaml
    /// </summary>
    public partial class Help : Window, INotifyPropertyChanged
    {
        private HelpTree helptree;
        public HelpTree Helptree
        {
            get { return helptree; }
            set { helptree = value; propertyChanged("Helptree"); }
        }

        private String search;
        public String Search
        {
            get { return search; }
            set { search = value; propertyChanged("Search"); }
        }

        private String directory;

        /// <summary>
        /// Throws nv1005 when the file is missing, so callers must handle a failed construction.
        /// </summary>
        public Help(String filename)
        {
            InitializeComponent();
            this.DataContext = this;
            this.helptree = new HelpTree();
            if (!File.Exists(filename))
                throw new Exception(ViewModels.ApplicationModel.GetErrorMessage("nv1005"));
            String hstr = CommonLib.Extensions.Strings.OpenFile("",filename);
            // The tree is deserialized into helptree through the ref argument. PropertyChanged is
            // then raised by hand because the field was written, not the property.
            CommonLib.Extensions.Strings.Deserialize<HelpTree>(hstr, ref this.helptree);
            propertyChanged("Helptree");
            FileInfo fi = new FileInfo(filename);
            // Help documents are looked up relative to this folder. For example, a tree file
            // Docs\help.xml with a node Filename of intro.xps gives Docs\intro.xps.
            directory = fi.DirectoryName;
            // Closing the window closes the last XPS package and releases its read handle on the
            // file.
            this.Closed += (param0, param1) => { if (currentdoc != null) currentdoc.Close(); };

            InitializeComponent();
            this.DataContext = this;
        }

        private string currentfile;
        private XpsDocument currentdoc;

        private void trvHelp_SelectedItemChanged_1(object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            try
            {
                // Reads the selection from the tree model, not from the event args. A node with no
                // Filename clears the viewer and resets currentfile, so a later return to the same
                // document reopens it.
                HelpTree h = helptree.GetSelected();
                if (h!=null && !String.IsNullOrEmpty(h.Filename))
                {
                    // Joins the folder and the filename with a backslash. A missing file raises
                    // nv1047 with the full path.
                    String filename = String.Format("{0}\\{1}", directory, h.Filename);
                    if (!File.Exists(filename))
                        throw new Exception(ViewModels.ApplicationModel.GetErrorMessage("nv1047",filename));
                    // The XPS package is reopened only when the file changes, and the one shown
                    // before is closed. Moving between nodes of one document just jumps to the
                    // node's page.
                    if (String.IsNullOrEmpty(currentfile) || currentfile !=filename)
                    {
                        XpsDocument doc = new XpsDocument(filename, FileAccess.Read);
                        // The viewer gets the new document before the old package is closed, so it
                        // never points at a closed package.
                        this.dvHelpDocument.Document = doc.GetFixedDocumentSequence();
                        if (currentdoc != null)
                            currentdoc.Close();
                        currentdoc = doc;
                        currentfile = filename;
                    }
                    // The page is set on every selection, even when the document is reused.
                    this.dvHelpDocument.GoToPage(h.PageNumber);
                }
                else
                {
                    this.dvHelpDocument.Document = null;
                    currentfile = null;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public void OpenPage(String name)
        {
            try
            {
                // Does nothing for an unknown name. Otherwise it expands the node's ancestors so
                // the node is visible, then selects it.
                HelpTree h = helptree.GetByName(name);
                if (h != null)
                {
                    helptree.ExpandPath(name);
                    h.IsSelected = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        void propertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        private void txtSearch_KeyUp_1(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Search runs only when Enter is pressed. A null result leaves the current selection
            // as it was.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                HelpTree h = helptree.Search(this.txtSearch.Text);
                if (h!=null)
                {
                    h.IsSelected = true;
                }
            }
        }
    }
}
