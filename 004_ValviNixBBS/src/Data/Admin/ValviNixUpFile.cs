/*
 * Admin data access for uploaded-file records, joined to their forum names. FileSearch turns a
 * search object into a paged SQL query plus a matching count query, then maps each returned row
 * onto a component object in a collection whose Counts holds the total. DeleteFile validates a
 * comma-separated ID list, collects the stored file names and then removes the rows, returning
 * those names to the caller. SqlQuote and IsIdList guard the text that gets concatenated into the
 * SQL.
 */
namespace ValviNix.BBS.Data.Admin
{
	using System;
	using System.Data;
	using ValviNix.BBS.Components;
	using ValviNix.Config;

	public class ValviNixUpFile : BaseData
	{
		/// <summary>
		/// 根据搜索条件组合结果集合
		/// </summary>
		/// <param name="fileSearch">ValviNixFileSearch 搜索参数</param>
		public ValviNixCollection FileSearch(ValviNixFileSearch fileSearch)
		{
			
			string sqlSearch="Select U.FileID,U.PostID,U.ForumID,U.UserID,U.UserName,U.FileName,U.FileType,U.FileSize,U.FileReadme,U.DownCount,U.ViewCount,U.DownUser,U.FileFlag,U.UpLoadTime,U.ViewName,U.FileExt,F.ForumName From ValviNixUpFile U Inner Join ValviNixForum F On U.ForumID=F.ForumID";
			// The count query shares the same join so that each filter appended below can be added
			// to both strings alike.
			string sqlCount="Select Count(*) From ValviNixUpFile U Inner Join ValviNixForum F On U.ForumID=F.ForumID";
			string strWhere;
			
			//以下判断是获取相应的SQL语句
			switch (fileSearch.SearchType)
			{
				// Cases 1–4 are fixed presets ordered newest first; case 2 keeps uploads under 25
				// hours old and cases 3 and 4 use a Datediff month difference below 1 and 3.
				case 1:
					sqlSearch+=" Order By U.FileID Desc";
					break;
				case 2:
					sqlSearch+=" Where Datediff('h',U.UpLoadTime,Now())<25 Order By U.FileID Desc";
					sqlCount+=" Where Datediff('h',U.UpLoadTime,Now())<25";
					break;
				case 3:
					sqlSearch+=" Where Datediff('m',U.UpLoadTime,Now())<1 Order By U.FileID Desc";
					sqlCount+=" Where Datediff('m',U.UpLoadTime,Now())<1";
					break;
				case 4:
					sqlSearch+=" Where Datediff('m',U.UpLoadTime,Now())<3 Order By U.FileID Desc";
					sqlCount+=" Where Datediff('m',U.UpLoadTime,Now())<3";
					break;
				// Cases 5 and 6 replace the whole select with a Top 100 by download or view count,
				// but leave sqlCount unfiltered, so Counts reports all joined rows rather than at
				// most 100.
				case 5://热点文件
					sqlSearch="Select Top 100 U.FileID,U.PostID,U.ForumID,U.UserID,U.UserName,U.FileName,U.FileType,U.FileSize,U.FileReadme,U.DownCount,U.ViewCount,U.DownUser,U.FileFlag,U.UpLoadTime,U.ViewName,U.FileExt,F.ForumName From ValviNixUpFile U Inner Join ValviNixForum F On U.ForumID=F.ForumID Order By U.DownCount Desc,U.FileID Desc";
					break;
				case 6: //排行最高
					sqlSearch="Select Top 100 U.FileID,U.PostID,U.ForumID,U.UserID,U.UserName,U.FileName,U.FileType,U.FileSize,U.FileReadme,U.DownCount,U.ViewCount,U.DownUser,U.FileFlag,U.UpLoadTime,U.ViewName,U.FileExt,F.ForumName From ValviNixUpFile U Inner Join ValviNixForum F On U.ForumID=F.ForumID Order By U.ViewCount Desc,U.FileID Desc";
					break;
				// Any other SearchType builds an ad-hoc filter where each active criterion is
				// joined with And. For example ForumID=3 with DownCount=10 and DownCheck=1 yields
				// " U.ForumID=3 And U.DownCount>10".
				default:
					strWhere="";
					if(fileSearch.ForumID!=0) strWhere=" U.ForumID="+fileSearch.ForumID;
					if(fileSearch.DownCount>0)
					{
						// A check flag of 1 selects "greater than" (or exact match for text
						// fields); any other value selects "less than" (or a Like substring
						// match).
						if(fileSearch.DownCheck==1)
							if(strWhere=="") strWhere=" U.DownCount>"+fileSearch.DownCount;
							else strWhere+=" And U.DownCount>"+fileSearch.DownCount;
						else
							if(strWhere=="") strWhere=" U.DownCount<"+fileSearch.DownCount;
							else strWhere+=" And U.DownCount<"+fileSearch.DownCount;
					}
					if(fileSearch.ViewCount>0)
					{
						if(fileSearch.ViewCheck==1)
							if(strWhere=="") strWhere=" U.ViewCount>"+fileSearch.ViewCount;
							else strWhere+=" And U.ViewCount>"+fileSearch.ViewCount;
						else
							if(strWhere=="") strWhere=" U.ViewCount<"+fileSearch.ViewCount;
							else strWhere+=" And U.ViewCount<"+fileSearch.ViewCount;
					}
					if(fileSearch.UpLoadTime>0)
					{
						if(fileSearch.UpLoadTimeCheck==1)
							if(strWhere=="") strWhere=" Datediff('d',U.UpLoadTime,Now())>"+fileSearch.UpLoadTime;
							else strWhere+=" And Datediff('d',U.UpLoadTime,Now())>"+fileSearch.UpLoadTime;
						else
							if(strWhere=="") strWhere=" Datediff('d',U.UpLoadTime,Now())<"+fileSearch.UpLoadTime;
							else strWhere+=" And Datediff('d',U.UpLoadTime,Now())<"+fileSearch.UpLoadTime;
					}
					// Text criteria go through SqlQuote so an embedded single quote is doubled
					// rather than ending the literal.
					if(fileSearch.UserName!="")
					{
						if(fileSearch.UserNameCheck==1)
							if(strWhere=="") strWhere=" U.UserName='"+SqlQuote(fileSearch.UserName)+"'";
							else	strWhere=strWhere+" And U.UserName='"+SqlQuote(fileSearch.UserName)+"'";
						else
							if(strWhere=="") strWhere=" U.UserName Like '%"+SqlQuote(fileSearch.UserName)+"%'";
							else	strWhere=strWhere+" And U.UserName Like '%"+SqlQuote(fileSearch.UserName)+"%'";
					}
					if(fileSearch.FileReadme!="")
					{
						if(fileSearch.ReadmeCheck==1)
							if(strWhere=="") strWhere=" U.FileReadme='"+SqlQuote(fileSearch.FileReadme)+"'";
							else	strWhere=strWhere+" And U.FileReadme='"+SqlQuote(fileSearch.FileReadme)+"'";
						else
							if(strWhere=="") strWhere=" U.FileReadme Like '%"+SqlQuote(fileSearch.FileReadme)+"%'";
							else	strWhere=strWhere+" And U.FileReadme Like '%"+SqlQuote(fileSearch.FileReadme)+"%'";
					}
					if(fileSearch.FileSize>0)
					{
						if(fileSearch.SizeType==1)
							if(strWhere=="") strWhere=" U.FileSize>"+fileSearch.FileSize;
							else strWhere+=" And U.FileSize>"+fileSearch.FileSize;
						else
							if(strWhere=="") strWhere=" U.FileSize<"+fileSearch.FileSize;
							else strWhere+=" And U.FileSize<"+fileSearch.FileSize;
					}
					if(fileSearch.FileType>0)
					{
						if(strWhere=="") strWhere=" U.FileType="+fileSearch.FileType;
						else	strWhere+=" And U.FileType="+fileSearch.FileType;
					}
					if(fileSearch.FileExt!="")
					{
						if(strWhere=="") strWhere=" U.FileExt='"+SqlQuote(fileSearch.FileExt)+"'";
						else	strWhere=strWhere+" And U.FileExt='"+SqlQuote(fileSearch.FileExt)+"'";
					}
					// The Where keyword is added only when some criterion produced text, so an
					// empty filter lists every joined row.
					if(strWhere!="")
					{
						sqlSearch+=" Where "+strWhere;
						sqlCount+=" Where "+strWhere;
					}
					sqlSearch+=" Order By U.FileID Desc";
					break;
			}
			
			ValviNix.BBS.Components.ValviNixUpFile upFile=null;
			ValviNixCollection colReturn=new ValviNixCollection();
			// The current page and page size are passed along with the query so only that window
			// of rows lands in the TempFileList table.
			DataSet ds=DataSet(sqlSearch,"TempFileList",fileSearch.CurrentPage,fileSearch.PageSize);
			DataRow drCurrent=null;
			for(int i=0; i<ds.Tables["TempFileList"].Rows.Count; i++)
			{
				drCurrent=ds.Tables["TempFileList"].Rows[i];
				upFile=new ValviNix.BBS.Components.ValviNixUpFile();
				// Columns are read by position, so this mapping must follow the select list order
				// exactly; only FileReadme, DownUser and ViewName are checked for null.
				upFile.FileID=(int)drCurrent[0];
				upFile.PostID=(string)drCurrent[1];
				upFile.ForumID=(int)drCurrent[2];
				upFile.UserID=(int)drCurrent[3];
				upFile.UserName=(string)drCurrent[4];
				upFile.FileName=(string)drCurrent[5];
				upFile.FileType=(byte)drCurrent[6];
				upFile.FileSize=(int)drCurrent[7];
				if(!drCurrent.IsNull(8)) upFile.FileReadme=(string)drCurrent[8];
				upFile.DownCount=(int)drCurrent[9];
				upFile.ViewCount=(int)drCurrent[10];
				if(!drCurrent.IsNull(11)) upFile.DownUser=(string)drCurrent[11];
				upFile.FileFlag=(byte)drCurrent[12];
				upFile.UpLoadTime=(DateTime)drCurrent[13];
				if(!drCurrent.IsNull(14))upFile.ViewName=(string)drCurrent[14];
				upFile.FileExt=(string)drCurrent[15];
				upFile.ForumName=(string)drCurrent[16];
				colReturn.Add(upFile);
			}
			drCurrent=null;
			ds.Clear();
			ds.Dispose();
			ds=null;
			upFile=null;
			
			//获取总共的文件记录数
			object oCount=ExecuteScalar(sqlCount);
			// A null, empty or non-integer scalar leaves Counts at 0 instead of failing the cast.
			if(oCount==null || oCount.ToString()=="" || !Config.ValviNixIsInteger(oCount.ToString()))
				colReturn.Counts=0;
			else
				colReturn.Counts=(int)oCount;
			oCount=null;

			return colReturn;
		}

		/// <summary>
		/// 删除文件记录
		/// </summary>
		/// <param name="fileID">文件记录,用","分隔</param>
		public string[] DeleteFile(string fileID)
		{
			int i=0;
			
			// Every ID must be an integer before the list is pasted into the In clauses; an
			// invalid list returns null.
			if(fileID!=null && !IsIdList(fileID)) return null;
			
			string sqlDelete="Select Count(*) From ValviNixUpFile Where FileID In ("+fileID+")";
			try
			{
				// If the count query throws, the count falls back to 0 and the method returns null
				// without deleting anything.
				i=(int)ExecuteScalar(sqlDelete);
			}
			catch
			{
				i=0;
			}
			string[] FileArray=null;
			// The array is sized from the count so that the name query below, using the same In
			// list, fills it one slot per row.
			if(i>0) FileArray=new string[i];
			
			if(i>0)
			{
				int j=0;
				sqlDelete="Select FileName From ValviNixUpFile Where FileID In ("+fileID+")";
				IDataReader dr=ExecuteReader(sqlDelete,false);
				while(dr.Read())
				{
					FileArray[j]=dr.GetString(0);
					j++;
				}
				dr.Close();
				
				// Rows are deleted only after their names are collected, because the names cannot
				// be read once the records are gone.
				sqlDelete="Delete From ValviNixUpFile Where FileID In ("+fileID+")";
				ExecuteNonQuery(sqlDelete);
			}
			
			return FileArray;
		}

		private static string SqlQuote(string value)
		{
			// Each single quote becomes two, e.g. O'Neil becomes O''Neil; null is returned
			// unchanged.
			return value==null ? value : value.Replace("'","''");
		}

		private static bool IsIdList(string ids)
		{
			// Each comma-separated piece must parse as an int after trimming, so "1, 2" passes
			// while "1,,2" or an empty string fails on the empty piece.
			foreach(string part in ids.Split(','))
			{
				int id;
				if(!int.TryParse(part.Trim(),out id)) return false;
			}
			return true;
		}
	}
}
