<%@ Page Language="C#" %>
<%@ Register TagPrefix="Admin" Namespace="ValviNix.BBS.Controls.Admin" Assembly="ValviNix.BBS" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>ValviNixBBS</title></head>
<body><form runat="server"><Admin:ValviNix_BBS runat="server" SkinFileName="ValviNix_BBS.ascx" /><Admin:ValviNix_Header runat="server" />
<Admin:ValviNix_EditUser runat="server" /></form>
<form action="ValviNix_User.aspx" method="get"><input type="hidden" name="ActionType" value="Edit" />编辑用户 ID <input type="text" name="UserID" size="6" /> <input type="submit" value="编辑" /> <a href="../ValviNixManager.aspx?Action=FindUser" target="_blank">查找用户</a></form>
<Admin:ValviNix_Footer runat="server" /></body></html>
