<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sitecore.EmailCampaign.UpgradeTool.SetCampaignChannelId" %>
<!DOCTYPE html>
<html>
<head><title>Set ChannelId</title></head>
<body>
  <form runat="server">
    <h1>Set ChannelId of the campaigns</h1>
    <asp:Button ID="PerformStep" runat="server" />
    <br />
    <iframe id="LogArea" runat="server" style="width:100%;height:400px"></iframe>
  </form>
</body>
</html>
