// Online list: the page fills Strings, PicList and the counters, then calls ShowOnlineList(OnlineStr).
// OnlineStr rows are split by '|', fields by ',': UserID,UserName,UserGroupPic,UserHidden, then Selectlist's columns.
var Strings = [], PicList = [], ForumID = 0, Selectlist = '', Count = 0, pageCount = 0, PageSize = 0, page = 1;
function ReShow(forumID) { document.write('<div id="OnlineList">' + Strings[18] + '</div>'); }
function ShowOnlineList(str) {
  var html = [], rows = str ? str.split('|') : [];
  for (var i = 0; i < rows.length; i++) {
    var f = rows[i].split(',');
    html.push(f[3] == '1' ? Strings[3] : f[0] == '0' ? f[1] : '<a href="ValviNixShowUser.aspx?UserID=' + f[0] + '" target="_blank">' + f[1] + '</a>');
  }
  var list = document.getElementById('OnlineList');
  if (list) list.innerHTML = Strings[0] + ': ' + html.join(' ');
}
