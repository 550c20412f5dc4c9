<%@ Control Language="C#" %>
<link rel="stylesheet" type="text/css" href="Css/ValviNixBBS.css" />
