/*
 * Ad components read adIds from an AdsManager that is searched for in the scene on every access.
 */
using TalroDor;
using TalroDor.Ads;
using UnityEngine;

namespace TalroDor.Ads
{
	public class AdBase : MonoBehaviour
	{
	    public ADIDS adIds
	    {
	        get
	        {
	            return GameObject.FindObjectOfType<AdsManager>().adIds;
	        }
	    }
	}
}
