<%@ Page Language="C#" Inherits="AlraRia.CMS.BackgroundPages.Modal.LearningCentreTaxis" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /></head>
<body>
<form runat="server">
<asp:Literal ID="ltlMessage" runat="server" />
<asp:RadioButtonList ID="TaxisType" RepeatDirection="Horizontal" runat="server" />
移动数目：<asp:TextBox ID="TaxisNum" Text="1" runat="server" /><br />
<asp:Button ID="Submit" Text="确 定" OnClick="Submit_OnClick" runat="server" />
</form>
</body>
</html>
