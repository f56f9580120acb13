/*
 * Builds and shows the tooltip for an inventory item. Show hides the shared instance on a null
 * record; otherwise it fills the tooltip through UpdateData and repositions it. UpdateData resets
 * the labels, returns the old value rows to the pool and adds new rows that depend on the item
 * type. Trading goods get a point-of-purchase row, consumables and artifacts get their buff
 * values, and artifacts also get a rarity-coloured name. Items that can be sold end with a price
 * block from AddPrice. The label colours read in OnAwake are what each update restores before it
 * applies any special colour.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Caravan.Agent;
using Caravan.Buffs;
using Caravan.Encounter;
using Caravan.Extensions;
using Caravan.ItemSystem;
using Caravan.ItemSystem.Extensions;
using elbeRo;
using elbeRo.Extensions;
using elbeRo.Serialization;
using UnityEngine;

namespace Caravan.UI.Tooltip
{
  [AddComponentMenu("Caravan/UI/Item Tooltip")]
  public class UIItemTooltip : UITooltip<UIItemTooltip>
  {
    [SerializeField, VerifyNotNull]
    private UILabel nameLabel;

    [SerializeField]
    [VerifyNotNull]
    private UILabel descriptionLabel;

    [SerializeField]
    [VerifyNotNull]
    private UILabel additionalInfoLabel;

    [SerializeField]
    [VerifyNotNull]
    private UILabel tradingGoodTypeLabel;

    [SerializeField]
    private UISprite image;

    [SerializeField, VerifyNotNull]
    private UITable globalTable;

    [VerifyNotNull, Header("Values list")]
    [SerializeField]
    private UITable table;

    [SerializeField]
    [VerifyNotNull]
    private GameObject valuePrefab;

    [SerializeField]
    [VerifyNotNull]
    private UILabel priceLabel;

    [SerializeField]
    [VerifyNotNull]
    private UILabel priceValueLabel;

    [SerializeField]
    [VerifyNotNull]
    private GameObject priceContainer;

    [Header("Coloring")]
    [SerializeField]
    private Color rareColor = Color.blue;

    [SerializeField]
    private Color uniqueColor = Color.yellow;

    [SerializeField]
    private Color commonColor = Color.white;

    /// <summary>
    /// Read from the price label in OnAwake and used again whenever a price gets no gain or loss
    /// colour.
    /// </summary>
    private Color defaultPriceColor;

    /// <summary>
    /// Read from the name label in OnAwake and restored at the start of every update, so a rarity
    /// colour from an earlier artifact does not carry over.
    /// </summary>
    private Color defaultNameColor;

    #region Unity lifecycle

    protected override void OnAwake()
    {
      base.OnAwake();
      NGUITools.SetActive(this.valuePrefab, false);
      this.defaultPriceColor = priceValueLabel.color;
      this.defaultNameColor = nameLabel.color;
    }

    #endregion

    public static void Show(ItemRecord itemRecord, MarkerRecord sellingMarker = null)
    {
      if (itemRecord != null)
      {
        UIItemTooltip.Instance.Show();
        UIItemTooltip.Instance.UpdateData(itemRecord, sellingMarker);
        UIItemTooltip.Instance.Reposition();
      }
      else
      {
        UIItemTooltip.Instance.Hide();
      }
    }

    private void UpdateData(ItemRecord itemRecord, MarkerRecord sellingMarker)
    {
      if (this.image)
      {
        this.image.ApplySerializedSprite(itemRecord.Item.Image);
      }

      this.nameLabel.text = Localizer.Get(itemRecord.Item.Name);
      this.nameLabel.color = this.defaultNameColor;

      string itemDescription = Localizer.Get(itemRecord.Item.Description);
      NGUITools.SetActive(this.descriptionLabel.gameObject, !string.IsNullOrEmpty(itemDescription));
      this.descriptionLabel.text = itemDescription;
      
      string itemAdditionalInfo = Localizer.Get(itemRecord.Item.AdditionalInfo);
      NGUITools.SetActive(this.additionalInfoLabel.gameObject, !string.IsNullOrEmpty(itemAdditionalInfo));
      this.additionalInfoLabel.text = itemAdditionalInfo;

      // The trading-good type line only shows for trading goods; its text is set further down in
      // that branch.
      NGUITools.SetActive(this.tradingGoodTypeLabel.gameObject, itemRecord.ItemType == ItemType.TradingGood);

      // Old rows go back to the pool before any new row is added.
      this.ClearValuesList();

      if (itemRecord.ItemType == ItemType.TradingGood)
      {
        var tradingGood = itemRecord.Item.GetExtension<TradingGood>();
        this.tradingGoodTypeLabel.text =
          Localizer.Get(TradingGood.GetTradingGoodTypeLocaId(tradingGood.Type));

        // The Unity truth test and the null check both have to pass before the point-of-purchase
        // row is added.
        if (itemRecord.MarkerRecord)
        {
          MarkerRecord markerRecord = itemRecord.MarkerRecord;

          if (markerRecord != null)
          {
            AddValue(Localizer.Get("ItemTooltip.Value.Label.PointOfPurchase"),
              Localizer.Get(markerRecord.EncounterSettings.Name));
          }
        }
      }
      else if (itemRecord.ItemType == ItemType.Consumable)
      {
        var consumable = itemRecord.Item.GetExtension<Consumable>();

        if (consumable)
        {
          for (int i=0, count = consumable.NumBuffs; i < count; i++)
          {
            this.AddBuffValues(consumable.GetBuffAt(i));
          }
        }
      }
      else if (itemRecord.ItemType == ItemType.Artifact)
      {
        var artifact = itemRecord.Item.GetExtension<Artifact>();

        if (artifact)
        {
          // Any rarity other than Rare or Unique uses the common colour.
          switch (artifact.Rarity)
          {
            case ArtifactRarity.Rare:
              this.nameLabel.color = this.rareColor;
              break;
            case ArtifactRarity.Unique:
              this.nameLabel.color = this.uniqueColor;
              break;
            default:
              this.nameLabel.color = this.commonColor;
              break;
          }

          this.AddValue(Localizer.Get("ItemTooltip.Value.Label.Profession"),
            this.GetAccumulatedProfessionsText(artifact.Profession));
          this.AddValue(Localizer.Get("ItemTooltip.Value.Label.Rank"), artifact.Rank.ToString());
          // An empty label and value pair makes a blank separator row between the artifact's info
          // rows and its buff values.
          this.AddValue(null, null);

          BuffSettings buff = artifact.Buff;
          if (buff)
          {
            this.AddBuffValues(buff);
          }
        }
      }

      // The price container's visibility follows CanBeSold. When the item can be sold, a separator
      // row comes before the price rows.
      NGUITools.SetActive(this.priceContainer, itemRecord.CanBeSold);

      if (itemRecord.CanBeSold)
      {
        this.AddValue(null, null);
        this.AddPrice(itemRecord, sellingMarker);
      }

      this.table.Reposition();
      this.globalTable.Reposition();
    }

    /// <summary>
    /// Rows are built from the buff settings alone: every component gets a null hero and a null
    /// record, unlike the hero-bound buff and skill tooltips.
    /// </summary>
    private void AddBuffValues(BuffSettings buff)
    {
      List<BuffValueDisplay> buffValues = new List<BuffValueDisplay>();

      var components = buff.Components;

      for (int i = 0, count = components.Count; i < count; i++)
      {
        AbstractBuffComponent component = components[i];

        if (component)
        {
          component.GetBuffValueDisplays(ref buffValues, null, null);
        }
      }

      for (int i = 0; i < buffValues.Count; i++)
      {
        var buffValue = buffValues[i];
        this.AddValue(Localizer.Get(buffValue.labelLocaId), buffValue.value, buffValue.color);
      }
    }

    /// <summary>
    /// Adds rows to the table but does not reposition it; UpdateData does that after calling it.
    /// </summary>
    public void AddPrice(ItemRecord itemRecord, MarkerRecord sellingMarker)
    {
      // The selling price is rounded to whole credits for the whole stack, because the item count
      // is passed in.
      int sellingPrice = Mathf.RoundToInt(itemRecord.GetSellingPrice(sellingMarker, itemRecord.Count));

      // Items owned by a merchant show only the selling price in the default colour. For any other
      // owner, the buying price becomes a row and the selling value is coloured against it.
      if (itemRecord.OwnerAgent != null && itemRecord.OwnerAgent.IsMerchant)
      {
        this.priceLabel.text = Localizer.Get("ItemTooltip.Value.Label.Price");
        this.priceValueLabel.text = "[b]" + sellingPrice.ToCredits() + "[/b]";
        this.priceValueLabel.color = defaultPriceColor;
      }
      else
      {
        // The quantity is normally the stack count, but for a waterskin it is the maximum water
        // amount.
        int value = itemRecord.Count;
        var waterskin = itemRecord.Item.GetExtension<Waterskin>();
        if (waterskin)
        {
          value = waterskin.MaxWaterAmount;
        }

        // For example, a unit price of 2.5 and a count of 4 give a buying price of 10.
        int buyingPrice = Mathf.RoundToInt(itemRecord.Price * value);

        this.AddValue(Localizer.Get("ItemTooltip.Value.Label.Price"), buyingPrice.ToCredits());
        this.priceLabel.text = Localizer.Get("ItemTooltip.Value.Label.SellingValue");
        this.priceValueLabel.text = "[b]" + sellingPrice.ToCredits() + "[/b]";
        // The selling value is coloured negative when it is below the buying price and positive
        // when above it. With a buying price of 10, a selling value of 12 turns positive and 10
        // keeps the default colour.
        this.priceValueLabel.color = buyingPrice > sellingPrice
          ? GameSettings.NegativeColor
          : (buyingPrice < sellingPrice ? GameSettings.PositiveColor : defaultPriceColor);
      }
    }

    private string GetAccumulatedProfessionsText(HeroProfessionType professionType)
    {
      StringBuilder builder = new StringBuilder();

      // A value with every bit set is localized as one entry. Any other value is split into the
      // enum members it contains and joined with commas.
      if (professionType != (HeroProfessionType) ~0)
      {
        Array enumValues = Enum.GetValues(typeof(HeroProfessionType));
        for (int i = 0; i < enumValues.Length; i++)
        {
          var value = (HeroProfessionType) enumValues.GetValue(i);

          // A member is listed when all its bits are inside the given value. With flags 1 and 2
          // set, both 1 and 2 pass (1 & 3 == 1), and so does any defined combined member such as
          // 3.
          if ((value & professionType) == value)
          {
            if (builder.Length > 0)
            {
              builder.Append(", ");
            }

            builder.Append(Localizer.Get(HeroBehaviour.GetProfessionsLocaId(value)));
          }
        }
      }
      else
      {
        builder.Append(Localizer.Get(HeroBehaviour.GetProfessionsLocaId(professionType)));
      }
      return builder.ToString();
    }

    private void ClearValuesList()
    {
      // GetComponentsInChildren without includeInactive only finds active rows, so inactive
      // children are never returned to the pool.
      UITooltipPropertyPair[] propertyPairs = this.table.GetComponentsInChildren<UITooltipPropertyPair>();

      for (int i=0, count = propertyPairs.Length; i < count; i++)
      {
        GameObjectPool.ReturnToPool(propertyPairs[i].gameObject);
      }
    }

    private void AddValue(string label, string value, Color? color = null)
    {
      GameObject textObj = GameObjectPool.Instantiate(this.valuePrefab, this.table.transform);
      NGUITools.SetActive(textObj, true);
      textObj.GetComponent<UITooltipPropertyPair>().UpdateData(label, value, color);
    }
  }
}
