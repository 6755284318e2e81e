<%-- UID02210C screen: inline page that hands the request to Ixlelin.UserPanel.UID02210CUI (web/bin/Ixlelin.UserPanel.dll). --%>
<%@ Page Language="C#" EnableSessionState="True" AutoEventWireup="false" %>
<script runat="server">
    protected override void Render(HtmlTextWriter writer)
    {
        var ui = new Ixlelin.UserPanel.UID02210CUI();
        ui.OnInit(Context);
        ui.Process();
        ui.Render(writer);
    }
</script>
