<%@ Control Language="C#" %>
<h3>数据管理</h3>
<ul>
<li><a href="ValviNix_Data.aspx?Action=BackUp">备份数据库</a></li>
<li><a href="ValviNix_Data.aspx?Action=Restore">恢复数据库</a></li>
<li><a href="ValviNix_Data.aspx?Action=Compress">压缩数据库</a></li>
<li><a href="ValviNix_Data.aspx?Action=Set">数据表管理</a></li>
<li><a href="ValviNix_Data.aspx?Action=SpaceSize">空间占用</a></li>
<li><a href="ValviNix_DataMove.aspx">数据转移</a></li>
<li><a href="ValviNix_ExecuteSql.aspx">执行SQL</a></li>
</ul>
