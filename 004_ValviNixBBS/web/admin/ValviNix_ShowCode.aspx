<%@ Page Language="C#" AutoEventWireup="false" Inherits="ValviNix.BBS.ValviNixGetCode" %>
