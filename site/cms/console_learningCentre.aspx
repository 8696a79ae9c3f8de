<%@ Page Language="C#" Inherits="AlraRia.CMS.BackgroundPages.ConsoleLearningCentre" %>
<%@ Register TagPrefix="bairong" Namespace="BaiRong.Controls" Assembly="AlraRia.CMS" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /></head>
<body>
<form runat="server">
<asp:Literal ID="ltlMessage" runat="server" />
区域：<asp:DropDownList ID="ddlAreaID" runat="server" />
关键字：<asp:TextBox ID="Keyword" runat="server" />
<asp:Button ID="Search" Text="搜 索" OnClick="Search_OnClick" runat="server" />
<table>
<asp:Repeater ID="rptContents" runat="server"><ItemTemplate>
<tr><td><input type="checkbox" name="ContentIDCollection" value="<%# Eval("LearningCentreID") %>" /></td>
<td><asp:Literal ID="ItemLearningCentreName" runat="server" /></td>
<td><asp:Literal ID="ItemLearningClassify" runat="server" /></td>
<td><asp:Literal ID="ItemLearningArea" runat="server" /></td>
<td><asp:Literal ID="ItemLearningCentreAddress" runat="server" /></td>
<td><asp:Literal ID="ItemPhone" runat="server" /></td>
<td><asp:Literal ID="ItemEidtRow" runat="server" /> <asp:Literal ID="ItemDelRow" runat="server" /></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<bairong:SqlPager ID="spContents" runat="server" />
<asp:PlaceHolder ID="PlaceHolder_AddChannel" runat="server"><asp:Button ID="btnAdd" Text="添加学习中心" runat="server" /></asp:PlaceHolder>
<asp:Button ID="btnTranslate" Text="转 移" runat="server" />
<asp:Button ID="btnTaxis" Text="排 序" runat="server" />
<asp:Button ID="btnDelete" Text="删 除" OnClick="btnDelete_OnClick" runat="server" />
</form>
</body>
</html>
