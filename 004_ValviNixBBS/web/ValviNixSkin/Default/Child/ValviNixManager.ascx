<%@ Control Language="C#" %>
<div class="box"><asp:Literal id="ForumName" runat="server" />：今日帖子 <asp:Literal id="TodayPost" runat="server" />，主题 <asp:Literal id="TopicNum" runat="server" />，帖子 <asp:Literal id="PostNum" runat="server" />。管理：<asp:Literal id="ForumMaster" runat="server" />
<asp:Label id="ForumMasterShow" runat="server" Text="[&lt;a href=&quot;ValviNixManager.aspx?ForumID={$ForumID$}&quot;&gt;版面管理&lt;/a&gt;]" /></div>
