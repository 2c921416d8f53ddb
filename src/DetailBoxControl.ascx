<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="DetailBoxControl.ascx.cs" Inherits="KitchenMonitor.DetailBoxControl" %>
<div class="ticket">
    <asp:HiddenField ID="HFIDComanda" runat="server" />
    <div id="detailContent" runat="server" class="detail">
        <div class="ticket-header">
            <asp:Literal ID="ltSala" runat="server" /> - <asp:Literal ID="ltTavolo" runat="server" />
            n. <asp:Literal ID="ltComanda" runat="server" /> <asp:Literal ID="ltOra" runat="server" />
            <asp:Literal ID="ltCameriere" runat="server" />
        </div>
        <asp:UpdatePanel ID="UpdatePanelOther" runat="server">
            <ContentTemplate>
                <asp:Timer ID="TimerOther" runat="server" Interval="15000" OnTick="TimerOther_Tick" />
                <asp:Label ID="lbStatoConcorrenza" runat="server" CssClass="icons" />
                <asp:Label ID="ltOtherState" runat="server" CssClass="other" />
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:GridView ID="GridView0" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeader="false" GridLines="None" CssClass="course">
            <Columns><asp:BoundField DataField="qty" /><asp:BoundField DataField="item" /><asp:TemplateField><ItemTemplate><span class="click" id='CLICK_<%# Eval("ID") %>'><img id='CLICK_IMG_<%# Eval("ID") %>' src='img/<%# Eval("Status") %>' alt="" /></span></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeader="false" GridLines="None" CssClass="course">
            <Columns><asp:BoundField DataField="qty" /><asp:BoundField DataField="item" /><asp:TemplateField><ItemTemplate><span class="click" id='CLICK_<%# Eval("ID") %>'><img id='CLICK_IMG_<%# Eval("ID") %>' src='img/<%# Eval("Status") %>' alt="" /></span></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <asp:GridView ID="GridView2" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeader="false" GridLines="None" CssClass="course">
            <Columns><asp:BoundField DataField="qty" /><asp:BoundField DataField="item" /><asp:TemplateField><ItemTemplate><span class="click" id='CLICK_<%# Eval("ID") %>'><img id='CLICK_IMG_<%# Eval("ID") %>' src='img/<%# Eval("Status") %>' alt="" /></span></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <asp:GridView ID="GridView3" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeader="false" GridLines="None" CssClass="course">
            <Columns><asp:BoundField DataField="qty" /><asp:BoundField DataField="item" /><asp:TemplateField><ItemTemplate><span class="click" id='CLICK_<%# Eval("ID") %>'><img id='CLICK_IMG_<%# Eval("ID") %>' src='img/<%# Eval("Status") %>' alt="" /></span></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <asp:GridView ID="GridView4" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeader="false" GridLines="None" CssClass="course">
            <Columns><asp:BoundField DataField="qty" /><asp:BoundField DataField="item" /><asp:TemplateField><ItemTemplate><span class="click" id='CLICK_<%# Eval("ID") %>'><img id='CLICK_IMG_<%# Eval("ID") %>' src='img/<%# Eval("Status") %>' alt="" /></span></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <asp:GridView ID="GridView5" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeader="false" GridLines="None" CssClass="course">
            <Columns><asp:BoundField DataField="qty" /><asp:BoundField DataField="item" /><asp:TemplateField><ItemTemplate><span class="click" id='CLICK_<%# Eval("ID") %>'><img id='CLICK_IMG_<%# Eval("ID") %>' src='img/<%# Eval("Status") %>' alt="" /></span></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <asp:GridView ID="GridView6" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeader="false" GridLines="None" CssClass="course">
            <Columns><asp:BoundField DataField="qty" /><asp:BoundField DataField="item" /><asp:TemplateField><ItemTemplate><span class="click" id='CLICK_<%# Eval("ID") %>'><img id='CLICK_IMG_<%# Eval("ID") %>' src='img/<%# Eval("Status") %>' alt="" /></span></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <details><summary>+</summary>
        <asp:GridView ID="GridView0_plus" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeader="false" GridLines="None" CssClass="course">
            <Columns><asp:BoundField DataField="qty" /><asp:BoundField DataField="item" /><asp:TemplateField><ItemTemplate><span class="click" id='CLICK_<%# Eval("ID") %>'><img id='CLICK_IMG_<%# Eval("ID") %>' src='img/<%# Eval("Status") %>' alt="" /></span></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <asp:GridView ID="GridView1_plus" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeader="false" GridLines="None" CssClass="course">
            <Columns><asp:BoundField DataField="qty" /><asp:BoundField DataField="item" /><asp:TemplateField><ItemTemplate><span class="click" id='CLICK_<%# Eval("ID") %>'><img id='CLICK_IMG_<%# Eval("ID") %>' src='img/<%# Eval("Status") %>' alt="" /></span></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <asp:GridView ID="GridView2_plus" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeader="false" GridLines="None" CssClass="course">
            <Columns><asp:BoundField DataField="qty" /><asp:BoundField DataField="item" /><asp:TemplateField><ItemTemplate><span class="click" id='CLICK_<%# Eval("ID") %>'><img id='CLICK_IMG_<%# Eval("ID") %>' src='img/<%# Eval("Status") %>' alt="" /></span></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <asp:GridView ID="GridView3_plus" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeader="false" GridLines="None" CssClass="course">
            <Columns><asp:BoundField DataField="qty" /><asp:BoundField DataField="item" /><asp:TemplateField><ItemTemplate><span class="click" id='CLICK_<%# Eval("ID") %>'><img id='CLICK_IMG_<%# Eval("ID") %>' src='img/<%# Eval("Status") %>' alt="" /></span></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <asp:GridView ID="GridView4_plus" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeader="false" GridLines="None" CssClass="course">
            <Columns><asp:BoundField DataField="qty" /><asp:BoundField DataField="item" /><asp:TemplateField><ItemTemplate><span class="click" id='CLICK_<%# Eval("ID") %>'><img id='CLICK_IMG_<%# Eval("ID") %>' src='img/<%# Eval("Status") %>' alt="" /></span></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <asp:GridView ID="GridView5_plus" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeader="false" GridLines="None" CssClass="course">
            <Columns><asp:BoundField DataField="qty" /><asp:BoundField DataField="item" /><asp:TemplateField><ItemTemplate><span class="click" id='CLICK_<%# Eval("ID") %>'><img id='CLICK_IMG_<%# Eval("ID") %>' src='img/<%# Eval("Status") %>' alt="" /></span></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        <asp:GridView ID="GridView6_plus" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowHeader="false" GridLines="None" CssClass="course">
            <Columns><asp:BoundField DataField="qty" /><asp:BoundField DataField="item" /><asp:TemplateField><ItemTemplate><span class="click" id='CLICK_<%# Eval("ID") %>'><img id='CLICK_IMG_<%# Eval("ID") %>' src='img/<%# Eval("Status") %>' alt="" /></span></ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView>
        </details>
        <div class="new-rows" id="<%= ClientID %>_newRows"></div>
    </div>
    <div id="footer" runat="server" class="footer">
        <asp:Button ID="btnConfermaLetturaModifiche" runat="server" Text="Letto" OnClick="btnConfermaLetturaModifiche_OnClick" />
        <asp:LinkButton ID="btnConfermaComplete" runat="server" OnClick="btnConfermaComplete_OnClick">Completa</asp:LinkButton>
        <asp:LinkButton ID="btnAnnullaComplete" runat="server">Annulla</asp:LinkButton>
        <asp:LinkButton ID="btnConfermaParcheggiata" runat="server" OnClick="btnConfermaParcheggiata_OnClick">Parcheggia</asp:LinkButton>
        <asp:LinkButton ID="btnAnnullaParcheggiata" runat="server">Annulla</asp:LinkButton>
    </div>
</div>
