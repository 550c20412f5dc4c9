/*
 * Static helpers over the ASP.NET cache of the current request that store an object under a string
 * key, test for it, remove it and read it back. An entry can expire at a fixed time, be dropped
 * when a file changes, or hold the parameterless constructor of a class loaded from an assembly.
 * Every method reads HttpContext.Current, so each needs an active request. Each add overload
 * removes any existing entry for the key before inserting. ReadObject with type 1 expects an entry
 * stored by the assembly overload and invokes it to build a new instance.
 */
using System;
using System.Web;
using System.Reflection;

namespace ValviNix.ValviNixCache
{
	public class ValviNixCache
	{
		/// <summary>
		/// 让Cache保存具有过期时间的对象
		/// </summary>
		/// <param name="Obj">需要缓存的对象</param>
		/// <param name="date">过期时间长度</param>
		/// <param name="datetype">时间单位</param>
		/// <param name="Key">缓存匹配关键字</param>
		public static void AddCache(object Obj,int date,byte datetype,string Key)
		{
			// Any exception, such as a missing HTTP context or an out-of-range date, is swallowed,
			// so the caller gets no sign that the add failed.
			try
			{
				System.Web.Caching.Cache objCache = HttpContext.Current.Cache;
				if (objCache.Get(Key)!=null)
					objCache.Remove(Key);

				// datetype sets the unit of date: 1 milliseconds, 2 seconds, 3 minutes, 4 hours, 5
				// days, 6 months, 7 years, and any other value days. For example, date 30 with
				// datetype 3 expires thirty minutes from now.
				switch(datetype)
				{
					case 1:
						objCache.Insert(Key,Obj,null,System.DateTime.Now.AddMilliseconds(date),System.Web.Caching.Cache.NoSlidingExpiration);
						break;
					case 2:
						objCache.Insert(Key,Obj,null,System.DateTime.Now.AddSeconds(date),System.Web.Caching.Cache.NoSlidingExpiration);
						break;
					case 3:
						objCache.Insert(Key,Obj,null,System.DateTime.Now.AddMinutes(date),System.Web.Caching.Cache.NoSlidingExpiration);
						break;
					case 4:
						objCache.Insert(Key,Obj,null,System.DateTime.Now.AddHours(date),System.Web.Caching.Cache.NoSlidingExpiration);
						break;
					case 5:
						objCache.Insert(Key,Obj,null,System.DateTime.Now.AddDays(date),System.Web.Caching.Cache.NoSlidingExpiration);
						break;
					case 6:
						objCache.Insert(Key,Obj,null,System.DateTime.Now.AddMonths(date),System.Web.Caching.Cache.NoSlidingExpiration);
						break;
					case 7:
						objCache.Insert(Key,Obj,null,System.DateTime.Now.AddYears(date),System.Web.Caching.Cache.NoSlidingExpiration);
						break;
					default:
						objCache.Insert(Key,Obj,null,System.DateTime.Now.AddDays(date),System.Web.Caching.Cache.NoSlidingExpiration);
						break;
				}
			}
			catch{}
		}
		/// <summary>
		/// 让Cache保存具有缓存依赖性对象
		/// </summary>
		/// <param name="Obj">需要缓存的对象</param>
		/// <param name="Key">缓存匹配关键字</param>
		/// <param name="CacheDependencys">依赖文件</param>
		public static void AddCache(object Obj,string Key,string CacheDependencys)
		{
			// This overload has no try, so exceptions reach the caller.
			System.Web.Caching.Cache objCache = HttpContext.Current.Cache;
			if (objCache[Key]!=null)
			{
				objCache.Remove(Key);
			}
			// MapPath turns the virtual path into a physical file, and the entry is evicted when
			// that file changes.
			objCache.Insert(Key,Obj,
				new System.Web.Caching.CacheDependency(System.Web.HttpContext.Current.Server.MapPath(CacheDependencys)));
			objCache=null;
		}
		public static void AddCache(string Key,string assemblyPath,string classname)
		{
			System.Web.Caching.Cache objCache = HttpContext.Current.Cache;
			if (objCache[Key]!=null)
			{
				objCache.Remove(Key);
			}
			try
			{
				// The cached value is a ConstructorInfo, not an instance, and it is evicted when
				// the assembly file changes. If the class is not found, GetType returns null and
				// the call throws into the catch below.
				objCache.Insert(Key,Assembly.LoadFrom(assemblyPath).GetType(classname).GetConstructor(Type.EmptyTypes),new System.Web.Caching.CacheDependency(assemblyPath));
			}

            // 尝试捕获异常
            catch(Exception)
			{
                // The message is written in Chinese and English, and then the response is ended.
                HttpContext.Current.Response.Write("<b>错误：</b> 不能装载文件：<code>" + assemblyPath + "</code> 或者不能装载文件中的类： <code>" + classname + "</code>");
                HttpContext.Current.Response.Write("<br><b>ERROR:</b> Could not locate file: <code>" + assemblyPath + "</code> or could not locate class <code>" + classname + "</code> in file.");
				HttpContext.Current.Response.End();
			}
		}

		public static bool ObjectIsNull(string Key)
		{
			System.Web.Caching.Cache objCache = HttpContext.Current.Cache;
			if (objCache[Key]==null)
				return true;
			else
				return false;
		}

		public static void RemoveObject(string Key)
		{
			System.Web.Caching.Cache objCache = HttpContext.Current.Cache;
			if (objCache[Key]!=null)
				objCache.Remove(Key);
			objCache=null;
		}
		/// <summary>
		/// 从 Cache中读取对象
		/// </summary>
		/// <param name="Key">缓存匹配关键字</param>
		/// <returns>
		/// 返回Cache中保存的对象
		/// </returns>
		public static object ReadObject(string Key,byte type=0)
		{
			System.Web.Caching.Cache objCache = HttpContext.Current.Cache;
			if (objCache[Key]!=null) 
			{   
				// Type 0, or any value other than 1, returns the stored object as it is. Type 1
				// casts the entry to ConstructorInfo and invokes it, so each call returns a new
				// instance.
				if(type==0)
				{
					return objCache[Key];
				}
				else if(type==1)
				{
					return ((ConstructorInfo)objCache[Key]).Invoke(null);
				}
				else
					return objCache[Key];
			}
			// Returns null when the key is absent or has expired.
			return null;
		}
	}
}
