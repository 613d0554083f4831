<%@ Page Language="C#" AutoEventWireup="true" Inherits="Example.Default" %>
<!DOCTYPE html>
<html>
<head><title>Controls library example</title></head>
<body>
  <form id="MainForm" runat="server">
    <asp:ScriptManager ID="Scripts" runat="server" />
    <sc:Messages ID="Notifications" runat="server" />
    <asp:Button ID="Notify" runat="server" Text="Show messages" OnClick="Notify_Click" UseSubmitBehavior="false" />
    <asp:Button ID="Delete" runat="server" Text="Delete" OnClick="Delete_Click" UseSubmitBehavior="false" />
    <asp:Button ID="Save" runat="server" Text="Save" OnClick="Save_Click" UseSubmitBehavior="false" />
    <asp:Button ID="Leave" runat="server" Text="Leave" OnClick="Leave_Click" UseSubmitBehavior="false" />
    <asp:Button ID="Pick" runat="server" Text="Pick a material" OnClick="Pick_Click" UseSubmitBehavior="false" />
    <sc:Spinner ID="SaveSpinner" runat="server" TargetControlId="Save" Text="Saving" />
    <sc:ContextSwitcher ID="Views" runat="server" DataSourceID="ViewSource" IsPersonalizable="true" />
    <asp:ObjectDataSource ID="ViewSource" runat="server" TypeName="Example.Menus" SelectMethod="Views" />
    <p><asp:Label ID="Status" runat="server" Text="Nothing done yet" /></p>
    <fieldset>
      <legend>Product</legend>
      Title <asp:TextBox ID="ProductTitle" runat="server" Text="New product" />
      Quantity <asp:TextBox ID="Quantity" runat="server" Text="1" />
      <asp:Button ID="Check" runat="server" Text="Check" OnClick="Check_Click" UseSubmitBehavior="false" />
      <asp:Label ID="CheckResult" runat="server" />
    </fieldset>
    <sc:DetailList ID="Products" runat="server" DataSourceID="ProductSource" OnCellBinding="Products_CellBinding">
      <Columns>
        <sc:Column Name="Name" Title="Name" Key="true" Sortable="true" />
        <sc:Column Name="Note" Title="Note" />
        <sc:Column Name="Price" Title="Price" Alignment="Right">
          <Template><%# string.Format("{0:0.00} EUR", ((Example.Article)Container.DataItem).Price) %></Template>
        </sc:Column>
      </Columns>
    </sc:DetailList>
    <sc:FieldEditor ID="ProductEditor" runat="server" OnUpdating="ProductEditor_Updating">
      <sc:Field Name="Title" Title="Title" ReadOnly="true" />
      <sc:Field Name="Description" Title="Description" ReadOnly="true" />
      <sc:Field Name="Available" Title="Available" ReadOnly="true" />
      <sc:Field Name="Category" Title="Category" ReadOnly="true" />
      <sc:Field Name="Materials" Title="Materials" ReadOnly="true" />
      <sc:Field Name="Updated" Title="Updated" ReadOnly="true" />
      <sc:Field Name="Opens" Title="Opens" ReadOnly="true" />
      <sc:Field Name="Finish" Title="Finish" ReadOnly="true" />
      <sc:Field Name="Photo" Title="Photo" ReadOnly="true" />
      <sc:Field Name="Section" Title="Section" ReadOnly="true" />
    </sc:FieldEditor>
    <asp:Button ID="EditProduct" runat="server" Text="Edit" OnClick="EditProduct_Click" UseSubmitBehavior="false" />
    <asp:Button ID="SaveProduct" runat="server" Text="Save product" OnClick="SaveProduct_Click" UseSubmitBehavior="false" />
    <asp:Label ID="EditorStatus" runat="server" />
    <sc:Links ID="Navigation" runat="server" Title="Go to" DataSourceID="LinkSource" />
    <asp:ObjectDataSource ID="LinkSource" runat="server" TypeName="Example.Menus" SelectMethod="Links" />
    <sc:Actions ID="ProductActions" runat="server" DataSourceID="ActionSource" />
    <asp:ObjectDataSource ID="ActionSource" runat="server" TypeName="Example.Menus" SelectMethod="Actions" />
    <asp:Label ID="ActionResult" runat="server" />
    <sc:FilterBuilder ID="ProductFilter" runat="server" EnableFiltering="true" OnChanged="ProductFilter_Changed">
      <Fields>
        <sc:FilterField Name="Title" Title="Title" Type="Input" />
        <sc:FilterField Name="Name" Title="Name" Type="Input" />
        <sc:FilterField Name="Category" Title="Category" Type="Select" />
      </Fields>
      <Operators>
        <sc:Operator Name="contains" Title="contains" />
        <sc:Operator Name="equals" Title="is" />
        <sc:Operator Name="notequals" Title="is not" />
      </Operators>
    </sc:FilterBuilder>
    <pre><asp:Literal ID="Queries" runat="server" Mode="Encode" /></pre>
    <sc:ABNTest ID="Variants" runat="server" OnVariantDataBinding="Variants_VariantDataBinding" />
    <sc:Popup ID="DetailsPopup" runat="server" Url="/PopupExample.aspx" Title="Details" />
    <sc:HeaderControl ID="CatalogHeader" runat="server" Title="Catalog" />
    <sc:BreadCrumb ID="Trail" runat="server" DataSourceID="ProductSource" TitleField="Name" />
    <sc:RadioButtons ID="Choice" runat="server" DataSourceID="ProductSource" DataTextField="Name" DataValueField="Name" />
    <sc:TabStrip ID="Sections" runat="server" Active="1">
      <sc:Tab ID="Details" runat="server" Title="Details">Details of the product</sc:Tab>
      <sc:Tab ID="Stock" runat="server" Title="Stock">Stock of the product</sc:Tab>
    </sc:TabStrip>
    <sc:IconList ID="Icons" runat="server" DataSourceID="ProductSource" TitleField="Name" NameField="Name" ImageField="Icon" />
    <sc:Accordion ID="More" runat="server" EnableCollapsing="true" Header-Title="More about the catalog">
      <Content>Prices include tax.</Content>
    </sc:Accordion>
    <sc:Tree ID="CatalogTree" runat="server" Root="/sitecore/content/Catalog" ShowRoot="true" />
    <sc:ProgressBar ID="Import" runat="server" Value="40" ShowLabel="true" />
    <asp:ObjectDataSource ID="ProductSource" runat="server" TypeName="Example.Catalog" SelectMethod="Select" SortParameterName="sort" />
  </form>
</body>
</html>
