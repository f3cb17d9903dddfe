<%@ Page Language="C#" %>
<%@ Register TagPrefix="ria" Namespace="Ria.Web.Controls" Assembly="Ria.Web.Controls" %>
<script runat="server">
    void Echo(object sender, Ria.Web.Controls.IncomingObjectEventArgs e)
    {
        flex.FlexCallObject(e.Data);
    }
</script>
<html>
<body>
    <form runat="server">
        <ria:FlexContainer ID="flex" runat="server" FlexFile="movie.swf" FlexState="started" InitialData="hello"
            AlternativeContent="Flash Player is needed to show this movie." OnIncomingObjectEvent="Echo" />
    </form>
</body>
</html>
