<%@ Page Language="C#" %>
<%@ Register TagPrefix="Admin" Namespace="ValviNix.BBS.Controls.Admin" Assembly="ValviNix.BBS" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>ValviNixBBS</title></head>
<body><form runat="server"><Admin:ValviNix_BBS runat="server" SkinFileName="ValviNix_BBS.ascx" /><Admin:ValviNix_Header runat="server" />
<Admin:ValviNix_ForumPermission runat="server" /><Admin:ValviNix_Permission PermissionMode="Forum" EnableViewState="false" runat="server" />
<% if (IsPostBack) { /* the board and group chosen above, posted again with the permissions */ %><input type="hidden" name="ForumID" value="<%= HttpUtility.HtmlEncode(Request.Form["ForumID"]) %>" /><input type="hidden" name="UserGroupID" value="<%= HttpUtility.HtmlEncode(Request.Form["UserGroupID"]) %>" /><% } %>
<Admin:ValviNix_Footer runat="server" /></form></body></html>
