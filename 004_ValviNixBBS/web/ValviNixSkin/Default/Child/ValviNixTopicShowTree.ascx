<%@ Control Language="C#" %>
<script type="text/javascript">
// The replies of one topic, written under its row of the topic list (the parent page) by the startup script.
var parentfollow = parent.document.getElementById('follow' + TopicID);
var parentfollowTd = parent.document.getElementById('followTd' + TopicID);
var parentfollowImg = parent.document.getElementById('followImg' + TopicID);
var tmpstr = '';
function showpage(page, total, size, forumID, topicID) {
  if (parentfollow) parentfollow.style.display = '';
  if (parentfollowTd) parentfollowTd.style.display = '';
  var url = 'ValviNixShowTree.aspx?ForumID=' + forumID + '&amp;TopicID=' + topicID + '&amp;Action=TopicList';
  var pages = Math.ceil(total / size), html = '<div class="tree">';
  for (var i = 1; pages > 1 && i <= pages; i++)
    html += i == page ? ' <b>' + i + '</b>' : ' <a href="' + url + '&amp;ReAction=1&amp;Page=' + i + '" target="OnlineHiddenFrame">' + i + '</a>';
  return html + ' <a href="' + url + '" target="OnlineHiddenFrame">收起</a></div>';
}
</script>
<asp:Repeater id="ValviNixTreeList" runat="server"><ItemTemplate><script type="text/javascript">
tmpstr += '<div class="tree"><a href="ValviNixShowPost.aspx?ForumID=<%# Eval("ForumID") %>&amp;TopicID=<%# Eval("RootID") %>&amp;PostID=<%# Eval("PostID") %>&amp;SkinType=1"><%# Eval("Topic") %></a> -- <%# HttpUtility.JavaScriptStringEncode(Server.HtmlEncode((string)Eval("UserName"))) %> <small><%# Eval("PublicTime", "{0:yyyy-MM-dd HH:mm}") %></small></div>';
</script></ItemTemplate></asp:Repeater>
