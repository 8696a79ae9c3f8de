<%@ Page Language="C#" Inherits="AlraRia.CMS.BackgroundPages.ConsoleLearningCentreAdd" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /></head>
<body>
<form runat="server">
<asp:Literal ID="ltlMessage" runat="server" />
所属分类：<asp:DropDownList ID="ddlLearningClassifyID" AutoPostBack="true" OnSelectedIndexChanged="ddlLearningClassifyID_SelectedIndexChanged" runat="server" /><br />
所在区域：<asp:DropDownList ID="ddlAreaID" runat="server" /><br />
名称：<asp:TextBox ID="tbLearningCentreName" runat="server" /><br />
地址：<asp:TextBox ID="tbLearningCentreAddress" runat="server" /><br />
说明：<asp:TextBox ID="tbExplain" TextMode="MultiLine" runat="server" /><br />
电话：<asp:TextBox ID="tbPhone" runat="server" /><br />
经度：<asp:TextBox ID="tbLongitude" runat="server" /><br />
纬度：<asp:TextBox ID="tbLatitude" runat="server" /><br />
Logo：<asp:TextBox ID="tbLogoUrl" runat="server" /> <asp:Button ID="ImgUpload" Text="上 传" runat="server" /><br />
<asp:Button ID="Submit" Text="确 定" OnClick="Submit_OnClick" runat="server" />
</form>
</body>
</html>
