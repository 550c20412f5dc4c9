<%@ Page Language="C#" AutoEventWireup="false" Inherits="ValviNix.BBS.Index" %>
