<%@ Control Language="C#" %>
<%@ Register TagPrefix="Admin" Namespace="ValviNix.BBS.Controls.Admin" Assembly="ValviNix.BBS" %>
<h3><asp:Literal id="ShowAction" runat="server" /></h3>
<table>
<tr><td>上级菜单</td><td><Admin:DropDownMenu id="ParentID" Text="顶级菜单" runat="server" /></td></tr>
<tr><td>菜单名称</td><td><asp:TextBox id="MenuName" runat="server" /></td></tr>
<tr><td>菜单地址</td><td><asp:TextBox id="MenuUrl" runat="server" /></td></tr>
<tr><td>关键码</td><td><asp:TextBox id="MenuKey" runat="server" /> 当前最大：<asp:Literal id="MaxMenuKey" runat="server" /></td></tr>
<tr><td>显示</td><td><asp:RadioButtonList id="IsShow" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="1" Selected="True">显示</asp:ListItem><asp:ListItem Value="0">隐藏</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>打开方式</td><td><asp:DropDownList id="ShowMode" runat="server"><asp:ListItem Value="0">主框架</asp:ListItem><asp:ListItem Value="1">新窗口</asp:ListItem><asp:ListItem Value="2">弹出窗口</asp:ListItem></asp:DropDownList>
宽 <asp:TextBox id="WindowsWidth" Columns="4" runat="server" /> 高 <asp:TextBox id="WindowsHeight" Columns="4" runat="server" /></td></tr>
<tr><td colspan="2"><asp:Button id="Submit" Text="提 交" runat="server" /></td></tr>
</table>
