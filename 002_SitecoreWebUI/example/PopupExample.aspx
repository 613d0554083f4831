<%@ Page Language="C#" MasterPageFile="~/Popup.master" AutoEventWireup="true" Inherits="Example.PopupExample" %>
<asp:Content ContentPlaceHolderID="title" runat="server">Product details</asp:Content>
<asp:Content ContentPlaceHolderID="content" runat="server"><asp:Label ID="Product" runat="server" /> has a deep seat.</asp:Content>
<asp:Content ContentPlaceHolderID="buttons" runat="server"><asp:Button ID="Choose" runat="server" Text="Oak" OnClick="Choose_Click" UseSubmitBehavior="false" /></asp:Content>
