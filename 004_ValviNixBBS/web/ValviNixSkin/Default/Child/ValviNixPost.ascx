<%@ Control Language="C#" %>
<table class="TableWidth postform">
<!-- #include file="PostFields.inc" -->
<tr class="TableBody2"><td></td><td><asp:Button id="Submit" runat="server" Text="发 表" /></td></tr>
</table>
