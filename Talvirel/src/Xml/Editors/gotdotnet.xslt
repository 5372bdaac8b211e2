<?xml version="1.0" encoding="utf-8"?>
<!-- Turns an RSS 2.0 channel into the HTML preview: the channel's title, then each item's title
     (linked), date and description. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" />
  <xsl:template match="/rss/channel">
    <html>
      <head><title><xsl:value-of select="title" /></title></head>
      <body>
        <h1><a href="{link}"><xsl:value-of select="title" /></a></h1>
        <p><xsl:value-of select="description" /></p>
        <xsl:for-each select="item">
          <h3><a href="{link}"><xsl:value-of select="title" /></a></h3>
          <div><i><xsl:value-of select="pubDate" /></i></div>
          <p><xsl:value-of select="description" /></p>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
