/*
 * Holds a picture together with its name and description, exposing all three read-only through
 * getter methods.
 */
using System.Drawing;

public sealed class NamedImage
{
	private Bitmap _image;
	private string _name;
	private string _description;

	public NamedImage(string name, string description, Bitmap image)
	{
		_name = name;
		_description = description;
		_image = image;
	}
	
	public string GetName()
	{
		return _name;
	}

	public string GetDescription()
	{
		return _description;
	}

	public Bitmap GetImage()
	{
		return _image;
	}
}
