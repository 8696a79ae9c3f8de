<%@ Page Language="C#" Inherits="AlraRia.CMS.BackgroundPages.ConsoleLearningArea" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /></head>
<body>
<form runat="server">
<asp:Literal ID="ltlMessage" runat="server" />
<table>
<asp:Repeater ID="rptContents" runat="server"><ItemTemplate><asp:Literal ID="ltlHtml" runat="server" /></ItemTemplate></asp:Repeater>
</table>
<asp:PlaceHolder ID="PlaceHolder_AddChannel" runat="server"><asp:Button ID="AddChannel2" Text="添加区域" runat="server" /></asp:PlaceHolder>
<asp:PlaceHolder ID="PlaceHolder_Delete" runat="server"><asp:Button ID="Delete" Text="删 除" runat="server" /></asp:PlaceHolder>
</form>
</body>
</html>
