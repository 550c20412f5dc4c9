<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<h3>数据转移</h3>
<p>查找主题：<asp:TextBox id="Keyword" runat="server" /> <asp:RadioButtonList id="SearchType" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0" Selected="True">标题</asp:ListItem><asp:ListItem Value="1">作者</asp:ListItem></asp:RadioButtonList> <asp:Button id="Submit_Search" Text="查找" runat="server" /></p>
<p>从 <ValviNix:DropDownTable Name="MoveFromTable" runat="server" /> 移动到 <ValviNix:DropDownTable Name="MoveToTable" runat="server" /></p>
<p>移动 <asp:TextBox id="MoveNum" Columns="5" Text="100" runat="server" /> 个主题，取 <asp:RadioButtonList id="MoveType" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0" Selected="True">最前的</asp:ListItem><asp:ListItem Value="1">最后的</asp:ListItem></asp:RadioButtonList>
<asp:Button id="Submit_Move" Text="移动" runat="server" /></p>
