<%@ Page Language="C#" Inherits="AlraRia.CMS.BackgroundPages.ConsoleLearningAreaAdd" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /></head>
<body>
<form runat="server">
<asp:Literal ID="ltlMessage" runat="server" />
上级区域：<asp:DropDownList ID="ParentItemID" runat="server" /><br />
区域名称：<asp:TextBox ID="tbItemName" runat="server" /><br />
<asp:Button ID="Submit" Text="确 定" OnClick="Submit_OnClick" runat="server" />
</form>
</body>
</html>
