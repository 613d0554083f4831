<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sitecore.EmailCampaign.UpgradeTool.TestPage" %>
<!DOCTYPE html>
<html>
<head><title>Test page</title></head>
<body>
  <form runat="server">
    <asp:Button ID="Button1" runat="server" Text="Create test list" OnClick="Button1_Click" />
  </form>
</body>
</html>
