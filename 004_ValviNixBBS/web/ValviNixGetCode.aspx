<%@ Page Language="C#" Inherits="ValviNix.BBS.ValviNixGetCode" %>
