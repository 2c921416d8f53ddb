<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="comande.aspx.cs" Inherits="KitchenMonitor.comande" %>
<%@ Register Src="DetailBoxControl.ascx" TagName="DetailBoxControl" TagPrefix="km" %>
<!DOCTYPE html>
<html>
<head>
    <title>Kitchen Monitor</title>
    <style>
        #list { float: left; width: 16%; }
        #tickets { float: left; width: 64%; }
        #recap { float: left; width: 20%; }
        .ticket { float: left; box-sizing: border-box; border: 1px solid #999; min-height: 1px; }
        .tickets-4 .ticket { width: 25%; }
        .tickets-5 .ticket { width: 20%; }
        .tickets-6 .ticket { width: 16.6%; }
        .entry.disabled { color: #999; }
        .modified { border-color: red; }
        .button.active { font-weight: bold; }
        .click, .all-click { cursor: pointer; }
        img { width: 16px; height: 16px; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
        <div id="header">
            <h1><asp:Literal ID="ltMonitorName" runat="server" /></h1>
            <asp:ImageButton ID="ImageButtonExit" runat="server" ImageUrl="img/exit.png" AlternateText="Esci" OnClick="ImageButtonExit_OnClick" />
        </div>
        <div id="list">
            <asp:LinkButton ID="btnComandeInserite" runat="server" OnClick="btnComandeInserite_Click">Inserite (<asp:Literal ID="ltInseriteNumero" runat="server" />)</asp:LinkButton>
            <asp:LinkButton ID="btnComandeComplete" runat="server" OnClick="btnComandeComplete_Click">Completate</asp:LinkButton>
            <asp:LinkButton ID="btnComandeParcheggiate" runat="server" OnClick="btnComandeParcheggiate_Click">Parcheggiate (<asp:Literal ID="ltParcheggiateNumero" runat="server" />)</asp:LinkButton>
            <asp:UpdatePanel ID="UpdatePanelSX" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <asp:Timer ID="TimerSx" runat="server" Interval="10000" OnTick="TimerSx_Tick" />
                    <h2><asp:Literal ID="ltMenuName" runat="server" /></h2>
                    <asp:Repeater ID="RepeaterList" runat="server">
                        <ItemTemplate>
                            <p><a href='comande.aspx?ID=<%# Eval("ID") %><%# ExtraInfo() %>'><%# Eval("Tavolo") %> - <%# Eval("Sala") %> n. <%# Eval("idComanda") %> <%# Eval("DataOraCreazione", "{0:t}") %></a> <%# Concorrenza(Eval("ID")) %></p>
                        </ItemTemplate>
                    </asp:Repeater>
                </ContentTemplate>
            </asp:UpdatePanel>
        </div>
        <div id="tickets" <%= TicketClass %>>
            <km:DetailBoxControl ID="DetailBoxControl1" runat="server" />
            <km:DetailBoxControl ID="DetailBoxControl2" runat="server" />
            <km:DetailBoxControl ID="DetailBoxControl3" runat="server" />
            <km:DetailBoxControl ID="DetailBoxControl4" runat="server" />
            <km:DetailBoxControl ID="DetailBoxControl5" runat="server" />
            <km:DetailBoxControl ID="DetailBoxControl6" runat="server" />
        </div>
        <div id="recap">
            <asp:LinkButton ID="tiketRecapShowAll" runat="server" OnClick="tiketRecapShowAll_Click">In lavorazione</asp:LinkButton>
            <asp:LinkButton ID="tiketRecapShowWorking" runat="server" OnClick="tiketRecapShowWorking_Click">Inserite</asp:LinkButton>
            <asp:UpdatePanel ID="UpdatePanelRiepilogo" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <asp:Repeater ID="RepeaterRiepilogo" runat="server" OnItemCommand="RepeaterRiepilogo_ItemCommand">
                        <ItemTemplate><p id='ALL_CLICK_<%# Eval("ID") %>' class="all-click"><%# Eval("Quantita") %> <%# Eval("DescrizioneRiga") %></p></ItemTemplate>
                    </asp:Repeater>
                </ContentTemplate>
            </asp:UpdatePanel>
            <details><summary>+</summary>
                <asp:UpdatePanel ID="UpdatePanelRiepilogoExpand" runat="server" UpdateMode="Conditional">
                    <ContentTemplate>
                        <asp:Repeater ID="RepeaterRiepilogoExpand" runat="server">
                            <ItemTemplate><p id='ALL_CLICK_<%# Eval("ID") %>' class="all-click"><%# Eval("Quantita") %> <%# Eval("DescrizioneRiga") %></p></ItemTemplate>
                        </asp:Repeater>
                    </ContentTemplate>
                </asp:UpdatePanel>
            </details>
        </div>
    </form>
    <script>
        // Page methods: a line's icon toggles that line, a summary row completes that dish, and a
        // timer follows what other monitors and the till change.
        var monitor = '<%= Context.User.Identity.Name %>';
        function box(position, part) { return document.getElementById('DetailBoxControl' + position + '_' + part); }
        document.addEventListener('click', function (e) {
            var line = e.target.closest('.click'), dish = e.target.closest('.all-click');
            if (line) PageMethods.SetRead(line.id, function (answer) {
                var r = JSON.parse(answer);
                document.querySelectorAll(r.Second).forEach(function (img) { img.src = 'img/' + (r.First ? 'icona-piatto.png' : 'icona-cuoco.png'); });
            });
            if (dish) PageMethods.SetReadAll(dish.id.replace('ALL_CLICK_', '') + '_' + monitor, function () { location.reload(); });
        });
        setInterval(function () {
            PageMethods.FixAll(monitor, function (answer) {
                JSON.parse(answer).forEach(function (r) {
                    document.querySelectorAll('#CLICK_IMG_' + r.ID).forEach(function (img) { img.src = 'img/' + r.Status; });
                });
            });
            PageMethods.GetCurrentTime('', function (answer) {
                JSON.parse(answer).forEach(function (t) {
                    for (var i = 1; i <= 6; i++)
                        if (box(i, 'HFIDComanda') && box(i, 'HFIDComanda').value == t.idTestata)
                            PageMethods.GetNewRows(String(t.idTestata), function (rows) {
                                if (!rows) return;
                                this.innerHTML = JSON.parse(rows)[0].v;
                                this.parentNode.parentNode.classList.add('modified');
                            }.bind(box(i, 'newRows')));
                });
            });
            PageMethods.FixConcorrenza(monitor, function (answer) {
                if (answer) JSON.parse(answer).forEach(function (t) {
                    if (!box(t.Third, 'ltOtherState')) return;
                    box(t.Third, 'ltOtherState').innerHTML = t.First;
                    box(t.Third, 'lbStatoConcorrenza').innerHTML = t.Second;
                });
            });
        }, 5000);
    </script>
</body>
</html>
