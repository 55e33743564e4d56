// Stand-in for the ex2D sprite plug-in, which can't be had here: the sprite's colour and the font's
// text and colours, which the host prints in place of drawing them.
using UnityEngine;

public class exSprite : Component {
	public Color color;
}

public class exSpriteFont : Component {
	public string text;
	public Color topColor, botColor;
}
