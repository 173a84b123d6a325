using System.Linq;
using UnityEngine;

namespace Survival.Interface.Game.Sales
{
    /// <summary>
    /// The running sale and what it makes a shop template cost and give.
    /// </summary>
    public class SalesChecker
    {
        static SalesChecker _instance;

        public static SalesChecker Instance
        {
            get { return _instance ?? (_instance = new SalesChecker()); }
        }

        /// <summary>
        /// The loaded save's sales: ParseObjects.instance.CurrentUserSale.
        /// </summary>
        public UserSale CurrentSale
        {
            get { return ParseObjects.instance.CurrentUserSale; }
            set { ParseObjects.instance.CurrentUserSale = value; }
        }

        /// <summary>
        /// cost is the price charged now; amount the extra count of each item the sale adds, as the
        /// sale widgets show it (a bonus of at least one for a single item).
        /// </summary>
        public void GetCurrentCostAmount(ShopTemplate template, out int cost, out int amount)
        {
            cost = (int)template.cost;
            amount = 0;
            Sale sale = CurrentSale.ActiveSale;
            CategoryDiscountSale catDisc;
            CategoryBonusSale catBonus;
            GroupDiscountGoodSale groupDisc;
            GroupBonusGoodSale groupBonus;

            if (CastHelper.Cast(sale, out catDisc))
            {
                var pars = catDisc.CategoriesSale.Find(p => p.SaleCategory == template.Category);
                if (pars != null)
                    cost = Mathf.FloorToInt(template.cost * pars.SaleCostCoef);
            }
            else if (CastHelper.Cast(sale, out catBonus))
            {
                var pars = catBonus.CategoriesSale.Find(p => p.SaleCategory == template.Category);
                if (pars != null && template.items.Length == 1)
                    amount = Mathf.Max(1, Mathf.FloorToInt(template.items[0].amount * pars.SaleQuantityCoef) - template.items[0].amount);
                else if (pars != null)
                    amount = (int)pars.SaleQuantityCoef;
            }
            else if (CastHelper.Cast(sale, out groupDisc))
            {
                var good = groupDisc.SaleGoods.FirstOrDefault(g => g.ShopName == template.name);
                if (good != null)
                    cost = good.ShopNewCost;
            }
            else if (CastHelper.Cast(sale, out groupBonus))
            {
                var good = groupBonus.SaleGoods.FirstOrDefault(g => g.ShopName == template.name);
                if (good != null)
                    amount = good.AddItemsAmount;
            }
        }

        public void SaveAllSales()
        {
            LoadSaveHelper.SaveWithBackup("sales", CurrentSale, "data/sales");
        }
    }
}
