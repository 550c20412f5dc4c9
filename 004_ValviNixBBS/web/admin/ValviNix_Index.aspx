<%@ Page Language="C#" %>
<%@ Register TagPrefix="Admin" Namespace="ValviNix.BBS.Controls.Admin" Assembly="ValviNix.BBS" %>
<% if (String.IsNullOrEmpty(Request.QueryString["Action"])) { %>
<html><head><meta charset="utf-8" /><title>ValviNixBBS 后台管理</title></head>
<frameset rows="48,*"><frame name="top" src="ValviNix_Index.aspx?Action=ValviNix_Top" />
<frameset cols="190,*"><frame name="left" src="ValviNix_Index.aspx?Action=ValviNix_Left" /><frame name="main" src="ValviNix_Index.aspx?Action=ValviNix_Main" /></frameset></frameset></html>
<% } else { %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>ValviNixBBS</title></head>
<body><form runat="server"><Admin:ValviNix_BBS runat="server" SkinFileName="ValviNix_BBS.ascx" />
<Admin:ValviNix_Top runat="server" /><Admin:ValviNix_Left runat="server" /><Admin:ValviNix_Main runat="server" /></form></body></html>
<% } %>
