<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="index.aspx.cs" Inherits="KitchenMonitor.index" %>
<!DOCTYPE html>
<html>
<head>
    <title>Kitchen Monitor</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Kitchen Monitor</h1>
        <asp:DropDownList ID="cbMonitor" runat="server" />
        <asp:Button ID="btnConferma" runat="server" Text="Conferma" OnClick="btnConferma_OnClick" />
    </form>
</body>
</html>
