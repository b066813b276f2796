/*
 * Empty Page subclass that ProfileMain and other pages inherit.
 */
using System.Web.UI;

public class BasePage : Page
{
}
