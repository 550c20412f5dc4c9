<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<script type="text/javascript">
function nocent() { var f = document.forms[0], off = f.querySelector('input[name$="UserAction"]').checked; ['UserMoney', 'UserExperience', 'UserCP'].forEach(function (n) { f[n].disabled = off; }); }
</script>
<div class="box">帖子管理：<b><asp:Literal id="ActionName" runat="server" /></b> <ValviNix:DropDownDissertation id="MyTopicMode" runat="server" Text="普通主题" /></div>
<asp:Panel id="MyValviNixMoveTopic" runat="server" CssClass="box">移到 <ValviNix:DropDownForum runat="server" Name="NewForumID" Text="选择目标版面" />
<input type="radio" name="IsMove" value="0" checked="checked" />不留链接 <input type="radio" name="IsMove" value="1" />原版面留链接
<input type="checkbox" name="IsDispName" value="1" />标题注明移动者 新标题 <input type="text" name="TopicTitle" /></asp:Panel>
<asp:Panel id="MyValviNixTopTopic" runat="server" CssClass="box">
<asp:CheckBoxList id="CheckPress" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal" Enabled="false"><asp:ListItem>可总固顶</asp:ListItem><asp:ListItem>可区固顶</asp:ListItem><asp:ListItem>可版面固顶</asp:ListItem></asp:CheckBoxList>
<asp:CheckBox id="IsZTop" runat="server" Text="总固顶（所有版面）" /><br />固顶于以下版面（都不选即取消固顶）：<ValviNix:TreeListForum runat="server" Name="TopForumID" /></asp:Panel>
<asp:Panel id="MyValviNixCopyPost" runat="server" CssClass="box">复制到 <ValviNix:DropDownForum runat="server" Name="NewForumID" Text="选择目标版面" /></asp:Panel>
<div class="box">原因 <select name="Title"><option value="">自定义：</option><option value="广告帖子">广告帖子</option><option value="重复发帖">重复发帖</option>
<option value="违规内容">违规内容</option><option value="精彩内容">精彩内容</option><option value="整理版面">整理版面</option></select> <asp:TextBox id="Content" runat="server" /></div>
<div class="box"><asp:CheckBox id="UserAction" runat="server" Checked="true" Text="不对用户进行分值操作" />
金钱 <input type="text" name="UserMoney" value="0" size="4" disabled="disabled" /> 经验 <input type="text" name="UserExperience" value="0" size="4" disabled="disabled" />
魅力 <input type="text" name="UserCP" value="0" size="4" disabled="disabled" /></div>
<div class="box"><asp:CheckBox id="IsSms" runat="server" Text="短消息通知作者" />，标题 <asp:TextBox id="SmsContent" runat="server" /> <asp:Button id="Submit" runat="server" Text="确 定" /></div>
