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
    <p><asp:Label ID="Status" runat="server" Text="Nothing done yet" /></p>
    <fieldset>
      <legend>Product</legend>
      Title <asp:TextBox ID="ProductTitle" runat="server" Text="New product" />
      Quantity <asp:TextBox ID="Quantity" runat="server" Text="1" />
      <asp:Button ID="Check" runat="server" Text="Check" OnClick="Check_Click" UseSubmitBehavior="false" />
      <asp:Label ID="CheckResult" runat="server" />
    </fieldset>
  </form>
</body>
</html>
