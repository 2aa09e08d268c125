/*
 * Edits an employee table in a Telerik RadGrid that shows every row in edit mode, and keeps a
 * DataTable copy in session state between postbacks. The GridSource getter loads that table from
 * the database on first use and reuses it afterwards. Before handling any grid command, the page
 * copies each cell's TextBox text back into the table. Adding a row appends a blank DataRow and
 * increments a session counter. Save inserts that many blank database rows, writes their
 * identities into the new DataRows, and then runs one UPDATE per DataRow.
 */
using System;
using System.Text;
using Telerik.Web.UI;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;



public partial class Default : System.Web.UI.Page
{
    #region Declarations

    /// <summary>
    /// These names fix the DataTable's columns; saveDataInDataTable assumes grid render columns 3
    /// to 12 hold LastName through Country in this order.
    /// </summary>
    private readonly string SELECT_QUERY = "SELECT EmployeeID,LastName,FirstName,Title,TitleOfCourtesy,Address,City,Region,PostalCode,PhotoPath,Country FROM Employees";

    /// <summary>
    /// Every text column is inserted empty; AddNewRowsInDatabase appends SELECT SCOPE_IDENTITY() so
    /// each run returns the new EmployeeID.
    /// </summary>
    private readonly string INSERT_QUERY = "INSERT INTO Employees (LastName,FirstName,Title,TitleOfCourtesy,Address,City,Region,PostalCode,PhotoPath,Country) values ('','','','','','','','','','')";

    private readonly string UPDATE_QUERY = "UPDATE Employees SET LastName = @LastName,FirstName = @FirstName,Title = @Title,TitleOfCourtesy = @TitleOfCourtesy,Address = @Address,City = @City,Region = @Region,PostalCode = @PostalCode,PhotoPath = @PhotoPath,Country = @Country WHERE EmployeeID = @EmployeeID";

    /// <summary>
    /// Nothing in this page clears this session entry, so the table is read from the database once
    /// per session and later edits by others are not reloaded.
    /// </summary>
    private readonly string GRID_SOURCE_SESSION_KEY = "GRID_SOURCE_SESSION_KEY";

    #endregion

    #region Properties 

    public string ConnectionString
    {
        get
        {
            return ConfigurationManager.ConnectionStrings["NorthwindConnectionString"].ConnectionString;
        }
    }

    public int NewRowsCount
    {
        get
        {
            // NewRowsCount counts rows added to the DataTable since the last Save, and Save uses it
            // to insert the same number of rows.
            if (Session["NewRowsCount"] != null)
            {
                return Convert.ToInt32(Session["NewRowsCount"].ToString());
            }
            else
            {
                // Stores the zero so the entry exists for later reads and increments.
                Session["NewRowsCount"] = 0;
                return 0;
            }
        }
        set
        {
            Session["NewRowsCount"] = value;
        }
    }

    /// <summary>
    /// Every call after the first in a session returns the same DataTable object, so edits made
    /// through one call are seen by the next without being written back.
    /// </summary>
    private DataTable GridSource
    {
        get
        {
            object dataSourceAsSessionObject = Session[GRID_SOURCE_SESSION_KEY];
          
            if (dataSourceAsSessionObject != null)
            {
                return (DataTable)dataSourceAsSessionObject;
            }
        
            DataTable dtble = new DataTable();

          // The adapter copies the rows into the DataTable, which stays usable after the
          // connection is disposed.
          using ( SqlConnection conn = new SqlConnection(ConnectionString))
            {
               SqlDataAdapter da = new SqlDataAdapter();
               da.SelectCommand = new SqlCommand(SELECT_QUERY, conn);
               conn.Open();
               da.Fill(dtble);
            }
            Session[GRID_SOURCE_SESSION_KEY] = dtble;
           return dtble;
         }
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Typed values are copied into the DataTable before any command, so they survive the rebind
    /// that adding a row causes.
    /// </summary>
    protected void RadGrid1_ItemCommand(object source,Telerik.Web.UI.GridCommandEventArgs e)
    {
        //Save Datatable any Unsaved data.
        saveDataInDataTable();

        string selectFirstCell;

        switch (e.CommandName)
        {
            //insert a new row at the end
            case "InsertNewRow":
                AddNewRowInDataTable();
                // Encoding keeps quotes or backslashes in the argument from ending the script's
                // string literal early; the script sets the client variable selectedCellId and
                // then calls MoveDown after a short delay.
                selectFirstCell = "setTimeout( function () { selectedCellId='" + System.Web.HttpUtility.JavaScriptStringEncode(e.CommandArgument.ToString()) + "'; MoveDown();},100);";
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), "selectCell", selectFirstCell, true);
                ViewState["inserted"] = true;
                break;
            //Add new row to the end
            case "AddNewRow":
                AddNewRowInDataTable();
                break;

            //Save the data in database
            case "Save":
                saveDataInDataTable();
                AddNewRowsInDatabase();
                UpdateDatabase();
                RadAjaxManager1.Alert("The database was successfully updates"); 
                break;
        }
    }

    // Update database
    private void UpdateDatabase()
    {
        using (SqlConnection conn = new SqlConnection(ConnectionString))
        {
            // One command serves every row; only the parameter values change on each pass.
            SqlCommand command = new SqlCommand(UPDATE_QUERY, conn);

            // The source-column arguments only matter to a DataAdapter; here every value is
            // assigned by hand in the loop.
            command.Parameters.Add("@EmployeeID", SqlDbType.Int);
            command.Parameters.Add("@LastName", SqlDbType.NVarChar, 20, "LastName");
            command.Parameters.Add("@FirstName", SqlDbType.NVarChar, 10, "FirstName");
            command.Parameters.Add("@Title", SqlDbType.NVarChar, 30, "Title");
            command.Parameters.Add("@TitleOfCourtesy", SqlDbType.NVarChar, 25, "TitleOfCourtesy");
            command.Parameters.Add("@Address", SqlDbType.NVarChar, 60, "Address");
            command.Parameters.Add("@City", SqlDbType.NVarChar, 15, "City");
            command.Parameters.Add("@Region", SqlDbType.NVarChar, 15, "Region");
            command.Parameters.Add("@PostalCode", SqlDbType.NVarChar, 10, "PostalCode");
            command.Parameters.Add("@PhotoPath", SqlDbType.NVarChar, 255, "PhotoPath");
            command.Parameters.Add("@Country", SqlDbType.NVarChar, 15, "Country");

            conn.Open();

            // Every row is written, changed or not; a 9-row table issues 9 UPDATE statements over
            // one open connection.
            for (int i = 0; i < GridSource.Rows.Count ; i++)
            { 
               DataRow row = GridSource.Rows[i];

                command.Parameters["@EmployeeID"].Value = Convert.ToInt32(row["EmployeeID"]);
                command.Parameters["@LastName"].Value = row["LastName"];
                command.Parameters["@FirstName"].Value = row["FirstName"];
                command.Parameters["@Title"].Value = row["Title"];
                command.Parameters["@TitleOfCourtesy"].Value = row["TitleOfCourtesy"];
                command.Parameters["@Address"].Value = row["Address"];
                command.Parameters["@City"].Value = row["City"];
                command.Parameters["@Region"].Value = row["Region"];
                command.Parameters["@PostalCode"].Value = row["PostalCode"];
                command.Parameters["@PhotoPath"].Value = row["PhotoPath"];
                command.Parameters["@Country"].Value = row["Country"];

                command.ExecuteScalar();
            }
        }
    }

    /// Add new rows to the database if any.
    private void AddNewRowsInDatabase()
    {
        using (SqlConnection conn = new SqlConnection(ConnectionString))
        {
            // With no new rows the connection is never opened.
            if (NewRowsCount > 0)
            {
                SqlCommand command = new SqlCommand(INSERT_QUERY + ";SELECT SCOPE_IDENTITY()", conn);
                conn.Open();
                // New rows sit at the end of the table: with 11 rows and NewRowsCount 2, passes 0
                // and 1 fill rows 9 and 10.
                for (int i = 0; i < NewRowsCount; i++)
                {
                    // Each run inserts one all-blank row and gives its identity to the matching new
                    // DataRow. Their contents reach the database only when UpdateDatabase later
                    // matches them by EmployeeID, so this must run before UpdateDatabase.
                    GridSource.Rows[GridSource.Rows.Count - NewRowsCount + i]["EmployeeID"] = command.ExecuteScalar();
                }
                // Resetting the counter keeps a second Save from inserting the same rows again.
                NewRowsCount = 0;
            }
        }
    }


    //Add a new row to the Datatable.
    private void AddNewRowInDataTable()
    {
        //Get EmployeeId value from the last row
        int lastEmployeeID = GridSource.Rows.Count == 0 ? 0 : Convert.ToInt32(GridSource.Rows[GridSource.Rows.Count - 1]["EmployeeID"].ToString());

        // AddNewRowsInDatabase treats the last NewRowsCount rows as the new ones, so rows must
        // only ever be appended.
        NewRowsCount = NewRowsCount + 1;


        //Add new row to Datable
        DataRow newRow = GridSource.NewRow();
        // Provisional ID only: if the last row has ID 9 this gives 10, and an empty table gives 1.
        // Save replaces it with the identity the database returns.
        newRow["EmployeeID"] = lastEmployeeID + 1;
        newRow["LastName"] = "";
        newRow["Title"] = "";
        newRow["TitleOfCourtesy"] = "";
        newRow["Address"] = "";
        newRow["City"] = "";
        newRow["Region"] = "";
        newRow["PostalCode"] = "";
        newRow["PhotoPath"] = "";
        newRow["Country"] = "";

        // Adding to GridSource changes the session table directly; the rebind then shows the row
        // through NeedDataSource.
        GridSource.Rows.Add(newRow);

        //rebind RadGrid;
        RadGrid1.Rebind();
    }

    //Save data entered in the RadGrid in the Datable.
    private void saveDataInDataTable()
    {
        // Grid item i is written into DataTable row i, so this relies on the grid listing rows in
        // table order.
        for (int i = 0; i < RadGrid1.MasterTableView.Items.Count ; i++)
        {
            GridDataItem item = RadGrid1.MasterTableView.Items[i];

            //Get EmployeeID
            GridColumn gcol = RadGrid1.MasterTableView.RenderColumns[2];
            int EmployeeID = Convert.ToInt32((item[gcol.UniqueName].Controls[0] as TextBox).Text);

   
            DataRow row = GridSource.Rows[i];
       
            // Fields are mapped by render-column position, so reordering the grid's columns
            // changes which field each TextBox is written to.
            row["LastName"] = (item[RadGrid1.MasterTableView.RenderColumns[3].UniqueName].Controls[0] as TextBox).Text;
            row["FirstName"] = (item[RadGrid1.MasterTableView.RenderColumns[4].UniqueName].Controls[0] as TextBox).Text;
            row["Title"] = (item[RadGrid1.MasterTableView.RenderColumns[5].UniqueName].Controls[0] as TextBox).Text;
            row["TitleOfCourtesy"] = (item[RadGrid1.MasterTableView.RenderColumns[6].UniqueName].Controls[0] as TextBox).Text;
            row["Address"] = (item[RadGrid1.MasterTableView.RenderColumns[7].UniqueName].Controls[0] as TextBox).Text;
            row["City"] = (item[RadGrid1.MasterTableView.RenderColumns[8].UniqueName].Controls[0] as TextBox).Text;
            row["Region"] = (item[RadGrid1.MasterTableView.RenderColumns[9].UniqueName].Controls[0] as TextBox).Text;
            row["PostalCode"] = (item[RadGrid1.MasterTableView.RenderColumns[10].UniqueName].Controls[0] as TextBox).Text;
            row["PhotoPath"] = (item[RadGrid1.MasterTableView.RenderColumns[11].UniqueName].Controls[0] as TextBox).Text;
            row["Country"] = (item[RadGrid1.MasterTableView.RenderColumns[12].UniqueName].Controls[0] as TextBox).Text;
        }
    }

    #endregion

    /// <summary>
    /// Binding to the session table lets a rebind show newly added rows without a database query.
    /// </summary>
    protected void RadGrid1_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        RadGrid1.DataSource = GridSource;
    }

    protected void RadGrid1_DataBinding(object sender, EventArgs e)
    {
        // Putting every row index in edit mode makes each cell render a TextBox, which
        // saveDataInDataTable and PreRender reach through Controls[0].
        for (int i = 0; i < GridSource.Rows.Count; i++)
        {
             RadGrid1.EditIndexes.Add(i);
        }
    }

    /// <summary>
    /// Get total number of rows and columns (for client scripting).
    /// Add event handlers (for client scripting)
    /// </summary>
    protected void RadGrid1_PreRender(object sender, EventArgs e)
    {
        RadGrid1.Attributes.Add("onkeydown", "onKeyDown(this,event);");
        int rows = 0;
        int colls = 0;
        StringBuilder sb = new StringBuilder();

        // rows counts the data items; colls is reset for each item, so it ends as the number of
        // render columns from index 2 onward.
        foreach(GridDataItem item in RadGrid1.MasterTableView.Items)
        {
            if(item != null)
            {
                colls = 0;

                //Iterate through editable colls
                for(int i = 2; i < RadGrid1.MasterTableView.RenderColumns.Length; i++)
                {
                    GridColumn gcol  = RadGrid1.MasterTableView.RenderColumns[i];
                    TextBox textbox = (item[gcol.UniqueName].Controls[0] as TextBox);

                    if(textbox != null)
                    {
                        //Add event handlers for double click and click events
                        textbox.Attributes.Add("ondblclick","cellDoubleClickFunction('" + textbox.ClientID + "');");
                        textbox.Attributes.Add("onclick", "cellClick('" + textbox.ClientID + "');");
                    }

                    // Render column 2 is the one saveDataInDataTable reads as EmployeeID; IDs come
                    // from the database, so it cannot be typed in.
                    if (i == 2)
                    {
                        //Make the 2nd col ReadOnly
                        textbox.ReadOnly = true;

                        //Add readOnly class to the 2nd col textbox
                        textbox.Attributes.Add("class", "readOnly");
                    }


                        colls++;
                }
                rows++;
            }
        }

        // With 9 items and 13 render columns this emits "colls = 11;rows=9;".
        ScriptManager.RegisterStartupScript(Page, Page.GetType(), "init", "colls = " + colls + ";rows=" + rows + ";", true);
    }


    protected void Page_Load(object sender, EventArgs e)
    {
        // Handlers attached in code are not kept between postbacks, so this runs on every request.
        RadGrid1.ItemCreated += new Telerik.Web.UI.GridItemEventHandler(RadGrid1_ItemCreated);
    }

    /// <summary>
    ///Make the textbox in the EmployeeID column numeric.
    /// </summary>
    protected void RadGrid1_ItemCreated(object sender, Telerik.Web.UI.GridItemEventArgs e)
    {
        if (e.Item is GridEditableItem && e.Item.IsInEditMode)
        {
            TextBox textbox = (e.Item as GridDataItem)["EmployeeID"].Controls[0] as TextBox;
            // A setting with this behavior ID must be declared on RadInputManager1; the EmployeeID
            // TextBox of each row in edit mode is added to its targets.
            Telerik.Web.UI.NumericTextBoxSetting numericSetting = (Telerik.Web.UI.NumericTextBoxSetting)RadInputManager1.GetSettingByBehaviorID("NumericBehavior1");
            numericSetting.TargetControls.Add(new Telerik.Web.UI.TargetInput(textbox.UniqueID, true));
        }
    }

}
