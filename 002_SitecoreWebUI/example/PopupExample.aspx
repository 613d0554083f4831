<%@ Page Language="C#" MasterPageFile="~/Popup.master" AutoEventWireup="true" Inherits="Sitecore.Web.UI.WebControls.PopupSmartPage" %>
<asp:Content ContentPlaceHolderID="title" runat="server">Product details</asp:Content>
<asp:Content ContentPlaceHolderID="content" runat="server">The armchair has a deep seat.</asp:Content>
