<%@ Page Language="C#" %>
<%@ Register TagPrefix="Admin" Namespace="ValviNix.BBS.Controls.Admin" Assembly="ValviNix.BBS" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>ValviNixBBS</title></head>
<body><form runat="server"><Admin:ValviNix_BBS runat="server" SkinFileName="ValviNix_BBS.ascx" /><Admin:ValviNix_Header runat="server" />
<Admin:ValviNix_Permission PermissionMode="User" runat="server" /></form>
<form action="ValviNix_UserPermission.aspx" method="get"><input type="hidden" name="ActionType" value="Set" />用户 ID <input type="text" name="UserID" size="6" /> 在 <ValviNix:DropDownForum Text="" runat="server" /> 的权限 <input type="submit" value="编辑" /></form>
<Admin:ValviNix_Footer runat="server" /></body></html>
