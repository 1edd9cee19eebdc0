/*
 * Builds a list of attribute models fetched from DatabaseManager by ID. Each fetched model gets
 * its base value and level increment overwritten and starts with empty flat and percentage bonus
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttributeBody {
    private List<Model_Attribute> _attributes;
    public AttributeBody() {
        _attributes = new List<Model_Attribute>();
    }

    public void AddAttribute(int attributeID, float baseAmount, float levelIncrement, float basePercentageMultiplier) {
        Model_Attribute attribute = DatabaseManager.Instance.GetAttribute(attributeID);
        // An ID the lookup cannot resolve is skipped silently, so the list may hold fewer entries
        // than AddAttribute calls.
        if (attribute != null) {
            attribute.BaseValue = baseAmount;
            attribute.LevelIncrement = levelIncrement;
            attribute.FlatBonuses = new List<Model_AttributeBonus>();
            attribute.PercentageBonuses = new List<Model_AttributeBonus>();
            _attributes.Add(attribute);
        }
    }
}
