<%@ Page Language="C#" Inherits="AlraRia.CMS.BackgroundPages.ConsoleLearningClassifyAdd" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /></head>
<body>
<form runat="server">
<asp:Literal ID="ltlMessage" runat="server" />
上级分类：<asp:DropDownList ID="ParentItemID" AutoPostBack="true" OnSelectedIndexChanged="ParentItemID_SelectedIndexChanged" runat="server" /><br />
分类名称：<asp:TextBox ID="ItemName" runat="server" /><br />
分类编码：<asp:TextBox ID="ItemIndexName" runat="server" /><br />
<asp:Button ID="Submit" Text="确 定" OnClick="Submit_OnClick" runat="server" />
</form>
</body>
</html>
