/*
 * Supplies the store's products as a list of StoreProductInfo entries.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IStoreProduct
{
	List<StoreProductInfo> GetProductInfo();
}
