<%@ Page Language="C#" %>
<%@ Register TagPrefix="Admin" Namespace="ValviNix.BBS.Controls.Admin" Assembly="ValviNix.BBS" %>
<%-- The gate stands outside the form: the updates clear the form (Parent.Controls.Clear()) for their progress page, and a gate removed with it would close the database first. --%>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>ValviNixBBS</title></head>
<body><Admin:ValviNix_BBS runat="server" SkinFileName="ValviNix_BBS.ascx" /><form runat="server"><Admin:ValviNix_Header runat="server" />
<Admin:ValviNix_ForumUpdate runat="server" /><Admin:ValviNix_UpdateUser runat="server" /><Admin:ValviNix_Footer runat="server" /></form></body></html>
