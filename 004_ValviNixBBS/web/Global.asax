<%@ Application Inherits="ValviNix.BBS.Global" %>
