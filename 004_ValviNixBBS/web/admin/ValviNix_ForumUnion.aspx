<%@ Page Language="C#" %>
<%@ Register TagPrefix="Admin" Namespace="ValviNix.BBS.Controls.Admin" Assembly="ValviNix.BBS" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>ValviNixBBS</title></head>
<body><form runat="server"><Admin:ValviNix_BBS runat="server" SkinFileName="ValviNix_BBS.ascx" /><Admin:ValviNix_Header runat="server" />
<Admin:ValviNix_ForumUnion runat="server" /><Admin:ValviNix_Footer runat="server" /></form></body></html>
