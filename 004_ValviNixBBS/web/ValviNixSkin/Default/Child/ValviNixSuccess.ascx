<%@ Control Language="C#" %>
<div class="box"><b><asp:Literal id="ShowTitle" runat="server" Text="操作成功" /></b><ul>
<asp:Repeater id="ValviNixMessage" runat="server"><ItemTemplate><li><%# Eval("Message") %></li></ItemTemplate></asp:Repeater></ul>
<a href="javascript:history.back()">返回上一页</a> | <a href="ValviNixBBS.aspx">论坛首页</a></div>
