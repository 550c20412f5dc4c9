<%@ Control Language="C#" %>
<h3>更新论坛数据</h3>
<table>
<tr><td>论坛总数据（主题、帖子、会员、今日帖数）</td><td><asp:Button id="Submit_UpdateAll" Text="更新总数据" runat="server" /></td></tr>
<tr><td>版面数据（帖子数、主题数、最后回复）</td><td><asp:Button id="Submit_UpdateForum" Text="更新版面数据" runat="server" /></td></tr>
<tr><td>固顶主题</td><td><asp:Button id="Submit_UpdateTopTopic" Text="修复固顶主题" runat="server" /></td></tr>
<tr><td>主题最后回复：主题ID从 <asp:TextBox id="LastInfo_BeginID" Columns="6" runat="server" /> 到 <asp:TextBox id="LastInfo_EndID" Columns="6" runat="server" /> <asp:CheckBox id="LastInfo_All" Text="全部主题" runat="server" /></td><td><asp:Button id="Submit_Repair" Text="修复主题" runat="server" /></td></tr>
<tr><td>重新解析 UBB：主题ID从 <asp:TextBox id="UBB_BeginID" Columns="6" runat="server" /> 到 <asp:TextBox id="UBB_EndID" Columns="6" runat="server" /> <asp:CheckBox id="UBB_All" Text="全部主题" runat="server" />
日期 <asp:TextBox id="UpdateDate" Columns="10" runat="server" /> <asp:CheckBox id="IsDelHtml" Text="去掉 HTML" runat="server" /></td><td><asp:Button id="Submit_UpdateUBB" Text="解析 UBB" runat="server" /></td></tr>
</table>
<p><a href="ValviNix_Update.aspx?Action=Set">更新用户数据</a></p>
