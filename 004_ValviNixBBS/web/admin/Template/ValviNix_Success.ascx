<%@ Control Language="C#" %>
<h3>成功信息</h3>
<ul><asp:Repeater id="ValviNixMessage" runat="server"><ItemTemplate><li><%# DataBinder.Eval(Container.DataItem, "Message") %></li></ItemTemplate></asp:Repeater></ul>
<p><a href="javascript:history.back()">返回</a></p>
