<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<script runat="server">
    // Binds one grid row for each comma-separated item of ?items= and sends the grid as ?name=.xls.
    void Page_Load(object sender, EventArgs e)
    {
        DataTable table = new DataTable();
        table.Columns.Add("Item");
        foreach (string item in Request.QueryString["items"].Split(','))
        {
            table.Rows.Add(item);
        }
        Grid.DataSource = table;
        Grid.DataBind();
        BaseCode.ExcelEx.OutExcel(this, Grid, Request.QueryString["name"]);
    }
</script>
<asp:DataGrid id="Grid" runat="server" Visible="false" />
