using System.Windows.Forms;

namespace Meltatra.Windows.Controls
{
    /// <summary>
    /// A read-only grid that selects whole rows, bound through DataSource.
    /// </summary>
    public class PagingGrid : DataGridView
    {
        public PagingGrid()
        {
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            MultiSelect = false;
            RowHeadersVisible = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        }
    }
}
