// Stands in for Telerik's RadGrid, which no registry here serves: only the types and members that
// Default.aspx and its code-behind use, written from those callers.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    /// <summary>
    /// Imitates a grid that builds one row per row of a bound DataTable, with a text box in each
    /// cell of rows in edit mode. It keeps column names, row count and edit indexes in view state
    /// so the rows can be made again on a postback. A client command comes back as a postback
    /// argument of name, colon and argument.
    /// </summary>
    public delegate void GridNeedDataSourceEventHandler(object sender, GridNeedDataSourceEventArgs e);

    public delegate void GridItemEventHandler(object sender, GridItemEventArgs e);

    public delegate void GridCommandEventHandler(object sender, GridCommandEventArgs e);

    public class GridNeedDataSourceEventArgs : EventArgs
    {
    }

    public class GridItemEventArgs : EventArgs
    {
        public GridItemEventArgs(GridEditableItem item)
        {
            Item = item;
        }

        /// <summary>
        /// Item is typed as GridEditableItem in this stub, where the real event argument gives a
        /// GridItem.
        /// </summary>
        public GridEditableItem Item { get; private set; }
    }

    public class GridCommandEventArgs : CommandEventArgs
    {
        public GridCommandEventArgs(string commandName, object commandArgument) : base(commandName, commandArgument)
        {
        }
    }

    public class GridColumn
    {
        public string UniqueName { get; set; }
    }

    // A row: in edit mode each cell holds a TextBox named after its column, else the cell shows the text.
    public class GridEditableItem : TableRow, INamingContainer
    {
        private readonly Dictionary<string, TableCell> cells = new Dictionary<string, TableCell>();

        public bool IsInEditMode { get; internal set; }

        public TableCell this[string uniqueName]
        {
            get { return cells[uniqueName]; }
        }

        internal void AddCell(string uniqueName, string text)
        {
            TableCell cell = new TableCell();
            if (IsInEditMode)
                cell.Controls.Add(new TextBox { ID = uniqueName, Text = text });
            else
                cell.Text = text;
            cells[uniqueName] = cell;
            Cells.Add(cell);
        }
    }

    public class GridDataItem : GridEditableItem
    {
    }

    public class GridTableView
    {
        public GridTableView()
        {
            Items = new List<GridDataItem>();
        }

        // Two columns that are not shown come first, as the real grid's expand and row-indicator columns.
        public GridColumn[] RenderColumns { get; internal set; }

        public List<GridDataItem> Items { get; private set; }
    }

    public class RadGrid : WebControl, INamingContainer, IPostBackEventHandler
    {
        private bool itemsCreated;

        public RadGrid() : base(HtmlTextWriterTag.Table)
        {
            EditIndexes = new HashSet<int>();
            MasterTableView = new GridTableView();
        }

        public object DataSource { get; set; }

        public HashSet<int> EditIndexes { get; private set; }

        public GridTableView MasterTableView { get; private set; }

        public event GridNeedDataSourceEventHandler NeedDataSource;

        public event GridItemEventHandler ItemCreated;

        public event GridCommandEventHandler ItemCommand;

        public void Rebind()
        {
            if (NeedDataSource != null)
                NeedDataSource(this, new GridNeedDataSourceEventArgs());
            DataBind();
        }

        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
            // The data source must be a DataTable here, unlike the real grid, which also binds
            // lists and other enumerable sources.
            DataTable table = (DataTable)DataSource;
            ViewState["columns"] = table.Columns.Cast<DataColumn>().Select(column => column.ColumnName).ToArray();
            ViewState["rows"] = table.Rows.Count;
            ViewState["editIndexes"] = EditIndexes.ToArray();
            CreateItems(table);
        }

        // On a postback the items are made again from view state after the page's Load, so that the
        // page's ItemCreated handler runs for them and ASP.NET loads the posted text into them.
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Page.IsPostBack && ViewState["columns"] != null)
            {
                EditIndexes.UnionWith((int[])ViewState["editIndexes"]);
                CreateItems(null);
            }
        }

        private void CreateItems(DataTable table)
        {
            string[] columns = (string[])ViewState["columns"];
            MasterTableView.RenderColumns = new[] { new GridColumn(), new GridColumn() }
                .Concat(columns.Select(column => new GridColumn { UniqueName = column })).ToArray();
            MasterTableView.Items.Clear();
            Controls.Clear();
            for (int i = 0; i < (int)ViewState["rows"]; i++)
            {
                GridDataItem item = new GridDataItem { ID = "r" + i, IsInEditMode = EditIndexes.Contains(i) };
                foreach (string column in columns)
                    item.AddCell(column, table == null ? "" : table.Rows[i][column].ToString());
                Controls.Add(item);
                MasterTableView.Items.Add(item);
                if (ItemCreated != null)
                    ItemCreated(this, new GridItemEventArgs(item));
            }
            itemsCreated = true;
        }

        // Binds on the first request, and gives the page the client object that fires commands,
        // as $find(id).get_masterTableView().fireCommand(name, argument).
        protected override void OnPreRender(EventArgs e)
        {
            if (!itemsCreated)
                Rebind();
            Page.ClientScript.GetPostBackEventReference(this, "");
            ScriptManager.RegisterStartupScript(this, GetType(), "grid", "var grid = new Sys.Component(); grid.set_id('" + ClientID
                + "'); grid.get_masterTableView = function () { return { fireCommand: function (name, argument) { __doPostBack('"
                + UniqueID + "', name + ':' + argument); } }; }; Sys.Application.addComponent(grid);", true);
            base.OnPreRender(e);
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            int colon = eventArgument.IndexOf(':');
            if (ItemCommand != null)
                ItemCommand(this, new GridCommandEventArgs(eventArgument.Substring(0, colon), eventArgument.Substring(colon + 1)));
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            foreach (GridColumn column in MasterTableView.RenderColumns.Skip(2))
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Th);
                writer.WriteEncodedText(column.UniqueName);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
            base.RenderContents(writer);
        }
    }
}
