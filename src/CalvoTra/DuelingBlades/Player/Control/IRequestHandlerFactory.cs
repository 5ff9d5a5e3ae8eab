/*
 * Creates the normal request handler, or a tutorial handler bound to a given request validator.
 */
using CalvoTra.DuelingBlades.Tutorial;

namespace CalvoTra.DuelingBlades.Player.Control
{
	public interface IRequestHandlerFactory
	{
		RequestHandler createRequesthandler();

	    TutorialRequestHandler createTutorialRequestHandler(TutorialRequestValidator requestValidator);
	}
}
