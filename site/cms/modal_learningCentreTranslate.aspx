<%@ Page Language="C#" Inherits="AlraRia.CMS.BackgroundPages.Modal.LearningCentreTranslate" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /></head>
<body>
<form runat="server">
<asp:Literal ID="ltlMessage" runat="server" />
转移到分类：<asp:DropDownList ID="ParentItemID" AutoPostBack="true" OnSelectedIndexChanged="ParentItemID_SelectedIndexChanged" runat="server" /><br />
区域：<asp:DropDownList ID="ddlAreaID" runat="server" /><br />
<asp:Button ID="Submit" Text="确 定" OnClick="Submit_OnClick" runat="server" />
</form>
</body>
</html>
