<%@ Page Title="Home" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="Demos.WebForms._Default" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <torrato:MobilePanel ID="mp" runat="server">Mobile panel: this request is treated as coming from a mobile device.</torrato:MobilePanel>
    <torrato:DesktopPanel ID="dp" runat="server">Desktop panel: this request is treated as coming from a desktop browser.</torrato:DesktopPanel>
    <p>User agent: <asp:Label ID="UserAgentLabel" runat="server" /></p>
    <asp:Button ID="Simulate" runat="server" Text="Simulate" OnClick="Simulate_Click" />
    <h2>Capabilities</h2>
    <asp:Label ID="CapabilitiesLabel" runat="server" />
</asp:Content>
