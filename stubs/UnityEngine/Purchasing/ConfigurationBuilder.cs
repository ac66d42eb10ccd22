// Stand-in for Unity IAP's ConfigurationBuilder: collects the modules' stores and the products the game asks for.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		internal string storeName;
		internal IStore store;

		ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			ConfigurationBuilder builder = new ConfigurationBuilder();
			List<IPurchasingModule> modules = new List<IPurchasingModule> { first };
			modules.AddRange(rest);
			foreach (IPurchasingModule module in modules)
			{
				// A module not derived from AbstractPurchasingModule is skipped in this stub;
				// Unity IAP configures every module it is given.
				AbstractPurchasingModule m = module as AbstractPurchasingModule;
				if (m != null)
				{
					m.Configure(builder);
				}
			}
			return builder;
		}

		/// <summary>
		/// A store registered by a later module replaces the earlier one.
		/// </summary>
		internal void RegisterStore(string name, IStore a)
		{
			storeName = name;
			store = a;
		}

		public T Configure<T>() where T : IStoreConfiguration
		{
			if (store is T)
			{
				return (T)store;
			}
			throw new ArgumentException("No store configuration " + typeof(T).Name + " for store " + storeName);
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeSpecificId = (storeIDs == null ? null : storeIDs.For(storeName)) ?? id;
			products.RemoveAll(p => p.id == id);
			products.Add(new ProductDefinition(id, storeSpecificId, type));
			return this;
		}
	}
}
