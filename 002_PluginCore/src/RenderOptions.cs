/*
 * Mutable settings holder with paired getters and setters and no validation. Only scale, ratio and
 * the labels dictionary get non-default starting values.
 */
using System.Collections.Generic;

internal sealed class RenderOptions
{
	private bool isVisible;
	private Vector3D style;
	private bool isLocked;
	private double offset;
	private double scale;
	private double ratio;
	private Dictionary<string, string> labels;
	/// <summary>
	/// Scale starts at 0.15 and ratio at 1.16; both flags start false, offset at zero and style at
	/// its default value.
	/// </summary>
	public RenderOptions()
	{
		this.scale = 0.15;
		this.ratio = 1.16;
		this.labels = new Dictionary<string, string>();
	}

	public double GetScale()
	{
		return this.scale;
	}

	public void SetScale(double value)
	{
		this.scale = value;
	}

	public bool GetIsVisible()
	{
		return this.isVisible;
	}

	public void SetIsVisible(bool value)
	{
		this.isVisible = value;
	}

	public Vector3D GetStyle()
	{
		return this.style;
	}

	public void SetStyle(Vector3D value)
	{
		this.style = value;
	}

	public bool GetIsLocked()
	{
		return this.isLocked;
	}

	public void SetIsLocked(bool value)
	{
		this.isLocked = value;
	}

	public double GetRatio()
	{
		return this.ratio;
	}

	public void SetRatio(double value)
	{
		this.ratio = value;
	}

	public double GetOffset()
	{
		return this.offset;
	}

	public void SetOffset(double value)
	{
		this.offset = value;
	}

	/// <summary>
	/// Returns the stored dictionary itself, so a caller's edits change these options; SetLabels
	/// likewise keeps whatever reference it is given.
	/// </summary>
	public Dictionary<string, string> GetLabels()
	{
		return this.labels;
	}

	public void SetLabels(Dictionary<string, string> value)
	{
		this.labels = value;
	}
}
