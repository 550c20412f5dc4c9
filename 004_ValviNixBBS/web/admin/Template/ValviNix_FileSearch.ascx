<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<table>
<tr><td>所在版面</td><td><ValviNix:DropDownForum id="MyDropDownForum" Text="所有版面" runat="server" /></td></tr>
<tr><td>下载次数</td><td><asp:RadioButtonList id="DownCheck" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="1" Selected="True">多于</asp:ListItem><asp:ListItem Value="0">少于</asp:ListItem></asp:RadioButtonList> <asp:TextBox id="DownCount" Columns="6" runat="server" /> 次</td></tr>
<tr><td>浏览次数</td><td><asp:RadioButtonList id="ViewCheck" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="1" Selected="True">多于</asp:ListItem><asp:ListItem Value="0">少于</asp:ListItem></asp:RadioButtonList> <asp:TextBox id="ViewCount" Columns="6" runat="server" /> 次</td></tr>
<tr><td>上传时间</td><td><asp:RadioButtonList id="UpLoadTimeCheck" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="1" Selected="True">早于</asp:ListItem><asp:ListItem Value="0">晚于</asp:ListItem></asp:RadioButtonList> <asp:TextBox id="UpLoadTime" Columns="6" runat="server" /> 天前</td></tr>
<tr><td>上传用户</td><td><asp:TextBox id="UserName" runat="server" /> <asp:CheckBox id="UserNameCheck" Text="完全匹配" runat="server" /></td></tr>
<tr><td>附件说明</td><td><asp:TextBox id="FileReadme" runat="server" /> <asp:CheckBox id="ReadmeCheck" Text="完全匹配" runat="server" /></td></tr>
<tr><td>文件大小</td><td><asp:RadioButtonList id="SizeType" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="1" Selected="True">大于</asp:ListItem><asp:ListItem Value="0">小于</asp:ListItem></asp:RadioButtonList> <asp:TextBox id="FileSize" Columns="6" runat="server" /> KB</td></tr>
<tr><td>文件类型</td><td><select name="FileType"><option value="0">所有类型</option><option value="1">图片</option><option value="2">Flash</option><option value="3">音乐</option><option value="4">影片</option><option value="5">其他文件</option></select>
扩展名 <select name="FileExt"><option value="">所有</option><option>gif</option><option>jpg</option><option>png</option><option>zip</option><option>rar</option><option>txt</option></select></td></tr>
<tr><td colspan="2"><asp:Button id="Submit" Text="搜 索" runat="server" /></td></tr>
</table>
