<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sitecore.EmailCampaign.UpgradeTool.MigrateTargetAudiences" %>
<!DOCTYPE html>
<html>
<head><title>Migrate target audiences</title></head>
<body>
  <form runat="server">
    <h1>Migrate target audiences to contact lists</h1>
    <asp:Button ID="PerformStep" runat="server" />
    <br />
    <iframe id="LogArea" runat="server" style="width:100%;height:400px"></iframe>
  </form>
</body>
</html>
