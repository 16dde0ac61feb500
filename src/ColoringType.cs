/// <summary>
/// Two colouring modes: one fixed colour, or colours from a gradient.
/// </summary>
public enum ColoringType {
	Fixed,
	Gradient
}
