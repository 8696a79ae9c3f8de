<%@ Page Language="C#" Inherits="AlraRia.CMS.BackgroundPages.Modal.UploadImageSingleSystem" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /></head>
<body>
<form runat="server" enctype="multipart/form-data">
<asp:Literal ID="ltlMessage" runat="server" />
<input type="file" id="hifUpload" accept="image/*" runat="server" />
<asp:Button ID="Submit" Text="上 传" OnClick="Submit_OnClick" runat="server" />
</form>
</body>
</html>
