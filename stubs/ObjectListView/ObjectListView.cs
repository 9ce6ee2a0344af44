// Stand-in for the called part of ObjectListView (BrightIdeasSoftware), which is not served: a
// plain ListView that shows model objects through the columns' AspectName and binds each row's
// check box to the model property named by CheckedAspectName.
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>
    /// A ListView of model objects, one row per model.
    /// </summary>
    public class ObjectListView : ListView, ISupportInitialize
    {
        private readonly ArrayList objects = new ArrayList();

        public ObjectListView()
        {
            ItemChecked += (sender, e) =>
            {
                // Writes the row's check state back into the model.
                if (e.Item is OLVListItem row && !string.IsNullOrEmpty(CheckedAspectName))
                {
                    SetAspect(row.RowObject, CheckedAspectName, row.Checked);
                }
            };
        }

        /// <summary>
        /// Name of the boolean model property shown by each row's check box.
        /// </summary>
        public string CheckedAspectName { get; set; }
        public bool HeaderWordWrap { get; set; }
        public bool IncludeColumnHeadersInCopy { get; set; }
        public bool ShowImagesOnSubItems { get; set; }
        public bool UseSubItemCheckBoxes { get; set; }

        /// <summary>
        /// Accepted for the designer; rows are always real ListView items here.
        /// </summary>
        public new bool VirtualMode { get; set; }

        /// <summary>
        /// The models shown, in row order.
        /// </summary>
        public IEnumerable Objects
        {
            get { return objects; }
        }

        /// <summary>
        /// Index of the selected row, or -1. Setting it selects that row alone.
        /// </summary>
        public int SelectedIndex
        {
            get { return SelectedIndices.Count > 0 ? SelectedIndices[0] : -1; }
            set { SelectedItem = value >= 0 && value < Items.Count ? (OLVListItem)Items[value] : null; }
        }

        public OLVListItem SelectedItem
        {
            get { return SelectedIndices.Count > 0 ? (OLVListItem)Items[SelectedIndices[0]] : null; }
            set
            {
                foreach (ListViewItem row in Items)
                {
                    row.Selected = row == value;
                }
            }
        }

        /// <summary>
        /// Model of the selected row, or null.
        /// </summary>
        public object SelectedObject
        {
            get { return SelectedItem?.RowObject; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// Adds one row per model, filling its cells from the columns' aspects and its check box
        /// from CheckedAspectName.
        /// </summary>
        public void AddObjects(ICollection modelObjects)
        {
            foreach (object model in modelObjects)
            {
                objects.Add(model);
                OLVListItem row = new OLVListItem(model);
                OLVColumn[] columns = Columns.OfType<OLVColumn>().ToArray();

                for (int index = 0; index < columns.Length; index++)
                {
                    string text = System.Convert.ToString(GetAspect(model, columns[index].AspectName));

                    if (index == 0)
                    {
                        row.Text = text;
                    }
                    else
                    {
                        row.SubItems.Add(text);
                    }
                }

                if (!string.IsNullOrEmpty(CheckedAspectName))
                {
                    row.Checked = GetAspect(model, CheckedAspectName) as bool? ?? false;
                }

                Items.Add(row);
            }
        }

        /// <summary>
        /// Clears the check box of each given model's row.
        /// </summary>
        public void UncheckObjects(IEnumerable modelObjects)
        {
            foreach (object model in modelObjects)
            {
                foreach (OLVListItem row in Items)
                {
                    if (row.RowObject == model)
                    {
                        row.Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the collection into a new ArrayList.
        /// </summary>
        public static ArrayList EnumerableToArray(IEnumerable collection, bool alwaysCreate)
        {
            ArrayList list = new ArrayList();

            foreach (object model in collection)
            {
                list.Add(model);
            }

            return list;
        }

        private static object GetAspect(object model, string name)
        {
            PropertyInfo property = string.IsNullOrEmpty(name) ? null : model.GetType().GetProperty(name);
            return property?.GetValue(model, null);
        }

        private static void SetAspect(object model, string name, object value)
        {
            PropertyInfo property = string.IsNullOrEmpty(name) ? null : model.GetType().GetProperty(name);

            if (property != null && property.CanWrite)
            {
                property.SetValue(model, value, null);
            }
        }
    }

    /// <summary>
    /// ObjectListView that the designer creates.
    /// </summary>
    public class FastObjectListView : ObjectListView
    {
    }

    /// <summary>
    /// A column that shows the model property named by AspectName.
    /// </summary>
    public class OLVColumn : ColumnHeader
    {
        public string AspectName { get; set; }
        public Rectangle? CellPadding { get; set; }
        public bool FillsFreeSpace { get; set; }
        public bool Groupable { get; set; }
        public Color HeaderForeColor { get; set; }
    }

    /// <summary>
    /// A row that carries its model object.
    /// </summary>
    public class OLVListItem : ListViewItem
    {
        public OLVListItem(object rowObject)
        {
            RowObject = rowObject;
        }

        public object RowObject { get; private set; }
    }
}
