/*
 * Holds one page of results with totals and derives navigation from CurrentPage and TotalPages.
 * Only the class or its subclasses can set the values.
 */
using System.Collections.Generic;

public class Pager<T>
{
	public List<T> List
	{
		get;
		protected set;
	}
	
	public int TotalPages
	{
		get;
		protected set;
	}
	
	public int TotalCount
	{
		get;
		protected set;
	}
	
	public int CurrentPage
	{
		get;
		protected set;
	}
	
	public bool IsLastPage
	{
		get
		{
			return CurrentPage >= TotalPages;
		}
	}
	
	public bool IsFirstPage
	{
		get
		{
			return CurrentPage == 1;
		}
	}
	
	public int? NextPage
	{
		get
		{
			// Pages count from 1. On page 3 of 3 this gives null, and on page 2 it gives 3.
			return IsLastPage ? null : (int?)(CurrentPage + 1);
		}
	}
	
	public int? PrevPage
	{
		get
		{
			return IsFirstPage ? null : (int?)(CurrentPage - 1);
		}
	}
}
