<%@ Control Language="C#" %>
<script type="text/javascript">
function openScript(url, width, height) { window.open(url, '_blank', 'width=' + width + ',height=' + height + ',resizable=yes,scrollbars=yes'); }
</script>
<asp:Repeater id="ValviNixMenuClass" runat="server"><ItemTemplate>
<div class="head"><b><%# DataBinder.Eval(Container.DataItem, "MenuName") %></b></div>
<asp:Repeater id="ValviNixMenuChild" runat="server"><ItemTemplate>
<a href="<%# DataBinder.Eval(Container.DataItem, "MenuUrl") %>" target="<%# DataBinder.Eval(Container.DataItem, "MenuSetting") %>"><%# DataBinder.Eval(Container.DataItem, "MenuName") %></a><br />
</ItemTemplate></asp:Repeater>
</ItemTemplate></asp:Repeater>
