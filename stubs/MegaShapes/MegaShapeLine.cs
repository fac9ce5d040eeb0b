// Stand-in for MegaShapes' MegaShapeLine: a shape made of straight or curved lines; nothing beyond MegaShape.
public class MegaShapeLine : MegaShape
{
}
