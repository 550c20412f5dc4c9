<%@ Control Language="C#" %>
<script type="text/javascript">
// The posts of one topic as a tree, written into the parent page (ValviNixShowPost.aspx?SkinType=1).
var tmpstr = '';
function showpage(page, total, size, forumID, topicID, postID, nowPostID) {
  var pages = Math.ceil(total / size), html = '';
  for (var i = 1; pages > 1 && i <= pages; i++)
    html += i == page ? ' <b>' + i + '</b>' : ' <a href="ValviNixShowTree.aspx?ForumID=' + forumID + '&amp;TopicID=' + topicID + '&amp;PostID=' + postID + '&amp;NowPostID=' + nowPostID + '&amp;Page=' + i + '" target="OnlineHiddenFrame">' + i + '</a>';
  parent.document.getElementById('ShowTreeSpan').innerHTML = tmpstr;
  parent.document.getElementById('ShowPageList').innerHTML = html;
}
</script>
<asp:Repeater id="ValviNixTreeList" runat="server"><ItemTemplate><script type="text/javascript">
tmpstr += '<div class="tree"><%# Eval("Content") %><a href="ValviNixShowPost.aspx?ForumID=<%# Eval("ForumID") %>&amp;TopicID=<%# Eval("RootID") %>&amp;PostID=<%# Eval("PostID") %>&amp;SkinType=1" target="_top"><%# Eval("Topic") %></a> -- <%# HttpUtility.JavaScriptStringEncode(Server.HtmlEncode((string)Eval("UserName"))) %> <small><%# Eval("PublicTime", "{0:yyyy-MM-dd HH:mm}") %></small></div>';
</script></ItemTemplate></asp:Repeater>
