<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="Default" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<!DOCTYPE html>
<html>
<head>
    <title>Employees</title>
    <style type="text/css">
        .readOnly { background-color: #eee; }
        .selected { outline: 2px solid #36c; }
    </style>
    <script type="text/javascript">
        // colls (text boxes per row) and rows are set by the code-behind's "init" startup script.
        var colls = 0, rows = 0, selectedCellId = null, editing = false;

        function fireCommand(name, argument) {
            $find('<%= RadGrid1.ClientID %>').get_masterTableView().fireCommand(name, argument);
        }

        function cells() {
            return document.getElementById('<%= RadGrid1.ClientID %>').getElementsByTagName('input');
        }

        function cellIndex(id) {
            return Array.prototype.indexOf.call(cells(), document.getElementById(id));
        }

        function selectCell(index) {
            var old = document.getElementById(selectedCellId), cell = cells()[index];
            if (old) old.classList.remove('selected');
            cell.classList.add('selected');
            cell.focus();
            selectedCellId = cell.id;
            editing = false;
        }

        function cellClick(id) {
            if (id != selectedCellId || !editing) selectCell(cellIndex(id));
        }

        function cellDoubleClickFunction(id) {
            selectCell(cellIndex(id));
            editing = !document.getElementById(id).readOnly;
        }

        function MoveDown() {
            var index = cellIndex(selectedCellId);
            if (index + colls < rows * colls) selectCell(index + colls);
            else fireCommand('InsertNewRow', selectedCellId);
        }

        // Arrows move the selection while no cell is edited, and other keys are kept from its text;
        // while a cell is edited, keys go to its text and Enter ends the editing.
        function onKeyDown(grid, e) {
            if (editing) {
                if (e.keyCode == 13) editing = false;
                return;
            }
            var index = cellIndex(selectedCellId), column = index % colls;
            if (e.keyCode == 37 && column > 0) selectCell(index - 1);
            if (e.keyCode == 39 && column < colls - 1) selectCell(index + 1);
            if (e.keyCode == 38 && index >= colls) selectCell(index - colls);
            if (e.keyCode == 40) MoveDown();
            if (e.keyCode != 9) e.preventDefault();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadStyleSheetManager ID="RadStyleSheetManager1" runat="server" />
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
        <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
        <telerik:RadInputManager ID="RadInputManager1" runat="server">
            <telerik:NumericTextBoxSetting BehaviorID="NumericBehavior1" runat="server" />
        </telerik:RadInputManager>
        <telerik:RadGrid ID="RadGrid1" runat="server" OnNeedDataSource="RadGrid1_NeedDataSource"
            OnItemCommand="RadGrid1_ItemCommand" OnDataBinding="RadGrid1_DataBinding" OnPreRender="RadGrid1_PreRender" />
        <input type="button" value="Add row" onclick="fireCommand('AddNewRow', '')" />
        <input type="button" value="Save" onclick="fireCommand('Save', '')" />
    </form>
</body>
</html>
