<?xml version="1.0" encoding="utf-8"?>
<!-- Turns an OPML document into the HTML preview: the head's title, then the outlines as nested
     lists, each feed linked to its xmlUrl. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" />
  <xsl:template match="/opml">
    <html>
      <head><title><xsl:value-of select="head/title" /></title></head>
      <body>
        <h1><xsl:value-of select="head/title" /></h1>
        <xsl:apply-templates select="body" />
      </body>
    </html>
  </xsl:template>
  <xsl:template match="body|outline">
    <xsl:if test="outline">
      <ul>
        <xsl:for-each select="outline">
          <li>
            <xsl:choose>
              <xsl:when test="@xmlUrl"><a href="{@xmlUrl}"><xsl:value-of select="@text" /></a></xsl:when>
              <xsl:otherwise><xsl:value-of select="@text" /></xsl:otherwise>
            </xsl:choose>
            <xsl:apply-templates select="." />
          </li>
        </xsl:for-each>
      </ul>
    </xsl:if>
  </xsl:template>
</xsl:stylesheet>
