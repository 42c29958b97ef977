// BraleRo.Attributes: the namespace of BraleRo's inspector attributes. The reputation visuals
// (Newspaper, ReputationVisualManager) import it and use none of its attributes, so it declares none yet.
namespace BraleRo.Attributes {
}
