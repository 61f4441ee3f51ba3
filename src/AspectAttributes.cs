/*
 * Attributes that attach per-field setup data, such as mass share, center-of-mass split, default
 * joint limits, default shape and whether the field is mandatory, to fields read through
 * reflection. Each ForField helper checks only attributes declared directly on the given field
 * (inherit false) and returns the first match, or null when there is none, so callers can test the
 * result before using it. Attributes that point at another part keep only its field name as a
 * string, and that name is looked up on a Biped instance each time it is needed.
 */
using UnityEngine;
using System;
using System.Reflection;

/// <summary>
/// Holds a public parameter and the name of a child part; the name stays private and is read only
/// through GetChildPart.
/// </summary>
public class CenterOfMassDistributionAttribute : Attribute {
	public readonly float parameter;
	readonly string childPartName;

	public CenterOfMassDistributionAttribute (float parameter, string childPartName) {
		this.parameter = parameter;
		this.childPartName = childPartName;
	}
	
	/// <summary>
	/// The part comes from the instance's field named by childPartName, so the string must match a
	/// Biped field name exactly.
	/// </summary>
	public BodyPart GetChildPart (Biped instance) {
		return instance.GetFieldValue<BodyPart>(childPartName);
	}
	
	public static CenterOfMassDistributionAttribute ForField (FieldInfo field) {
		// A field carrying several of these attributes yields only the first one returned.
		if (field.IsDefined(typeof(CenterOfMassDistributionAttribute), false)) {
			return field.GetCustomAttributes<CenterOfMassDistributionAttribute>(false)[0];
		}
		return null;
	}
}

public class DefaultJointLimitsAttribute : Attribute {
	public readonly float xMin, xMax, yMax, zMax;

	public DefaultJointLimitsAttribute (float xMin, float xMax, float yMax, float zMax) {
		this.xMin = xMin;
		this.xMax = xMax;
		this.yMax = yMax;
		this.zMax = zMax;
	}
	
	public static DefaultJointLimitsAttribute ForField (FieldInfo field) {
		if (field.IsDefined(typeof(DefaultJointLimitsAttribute), false)) {
			return field.GetCustomAttributes<DefaultJointLimitsAttribute>(false)[0];
		}
		return null;
	}
}

public class DefaultShapeTypeAttribute : Attribute {
	public readonly ShapeType shapeType;

	public DefaultShapeTypeAttribute (ShapeType shapeType) {
		this.shapeType = shapeType;
	}
	
	public static DefaultShapeTypeAttribute ForField (FieldInfo field) {
		if (field.IsDefined(typeof(DefaultShapeTypeAttribute), false)) {
			return field.GetCustomAttributes<DefaultShapeTypeAttribute>(false)[0];
		}
		return null;
	}
}

public class MassPercentageAttribute : Attribute {
	public readonly float percentage;
	readonly string redistributeTo;

	public MassPercentageAttribute (float percentage) {
		this.percentage = percentage;
		// An empty name means no redistribution target, and GetPartToRedistributeTo then returns
		// null.
		this.redistributeTo = string.Empty;
	}
	
	public MassPercentageAttribute (float percentage, string redistributeTo) {
		this.percentage = percentage;
		this.redistributeTo = redistributeTo;
	}
	
	public BodyPart GetPartToRedistributeTo (Biped instance) {
		if (string.IsNullOrEmpty(redistributeTo)) {
			return null;
		}
		// The named field may be a BodyPart, which is returned as is; any other field type is read
		// as a BodyPartChain, and its lastPart is returned.
		return typeof(Biped).GetField(redistributeTo).FieldType == typeof(BodyPart) ? 
			   instance.GetFieldValue<BodyPart>(redistributeTo) : 
			   instance.GetFieldValue<BodyPartChain>(redistributeTo).lastPart;
	}
	
	public static MassPercentageAttribute ForField (FieldInfo field) {
		if (field.IsDefined(typeof(MassPercentageAttribute), false)) {
			return field.GetCustomAttributes<MassPercentageAttribute>(false)[0];
		}
		return null;
	}
}

// If a part is non-functional, don't automatically calculate end transform position by the first child bone's position
public class NonfunctionalPartAttribute : Attribute {}

public class RequireXLimitCalculationAttribute : Attribute {
	public readonly string childName;

	public RequireXLimitCalculationAttribute (string childName) {
		this.childName = childName;
	}
	
	public static RequireXLimitCalculationAttribute ForField (FieldInfo field) {
		if (field.IsDefined(typeof(RequireXLimitCalculationAttribute), false)) {
			return field.GetCustomAttributes<RequireXLimitCalculationAttribute>(false)[0];
		}
		return null;
	}
}

public class RequirementAttribute : Attribute {
	public readonly DefinitionRequirement type;

	public RequirementAttribute (DefinitionRequirement requirementType) {
		type = requirementType;
	}
	
	public static RequirementAttribute ForField (FieldInfo field) {
		if (field.IsDefined(typeof(RequirementAttribute), false)) {
			return field.GetCustomAttributes<RequirementAttribute>(false)[0];
		}
		return null;
	}
	
	/// <summary>
	/// A field without a RequirementAttribute counts as not mandatory.
	/// </summary>
	public static bool IsMandatory (FieldInfo field) {
		RequirementAttribute attribute = ForField(field);
		if (attribute != null) return attribute.type == DefinitionRequirement.Mandatory;
		return false;
	}
}
